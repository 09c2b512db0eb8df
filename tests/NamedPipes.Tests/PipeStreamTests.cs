using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using NamedPipes;
using Xunit;

namespace NamedPipes.Tests
{
    public class PipeStreamTests
    {
        // NamedPipeStreamServer accepts with a Windows ACL and in message mode, which Mono lacks on
        // Linux; this accepts the way it does otherwise and checks the two ends written for it.
        [Fact]
        public async Task MessagesFromAClientArriveWholeAndInOrder()
        {
            string name = "npt" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (NamedPipeServerStream pipe = new NamedPipeServerStream(name, PipeDirection.InOut, 1,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            using (NamedPipeStreamClient client = new NamedPipeStreamClient(name))
            {
                IAsyncResult waiting = pipe.BeginWaitForConnection(null, null);
                byte[] big = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();

                Task sending = Task.Run(() =>
                {
                    client.SendMessage(big);
                    client.SendMessage(new byte[] { 7 });
                });
                pipe.EndWaitForConnection(waiting);

                BlockingCollection<byte[]> received = new BlockingCollection<byte[]>();
                using (NamedPipeStreamConnection connection = new NamedPipeStreamConnection(pipe, name))
                {
                    connection.MessageReceived += (sender, args) => received.Add(args.Message);
                    byte[] first, second;
                    Assert.True(received.TryTake(out first, 5000));
                    Assert.True(received.TryTake(out second, 5000));
                    Assert.Equal(big, first);
                    Assert.Equal(new byte[] { 7 }, second);
                    await sending;
                }
            }
        }
    }
}
