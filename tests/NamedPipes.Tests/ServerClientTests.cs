/*
 * Runs a named-pipe Server and Client against each other. Both connect under a fresh root, each
 * with a receiver object. A message names, as a string, the receiver method it is for, and carries
 * that method's arguments in a list. A sync send returns the method's result, while async sends
 * return true and the test waits for the handler's effect. Tests that open pipes use WindowsFact;
 * the others run on any platform.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NamedPipeClient;
using NamedPipeServer;
using Xunit;

namespace NamedPipes.Tests
{
    /// <summary>
    /// Server and Client list pipes under \\.\pipe\ and create them with a Windows ACL in message
    /// mode; Mono on Linux has none of the three, so these run on Windows only.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        /// <summary>
        /// Skip is set at construction, so xunit reports these tests as skipped off Windows instead
        /// of running them.
        /// </summary>
        public WindowsFactAttribute()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Skip = "Windows named pipes: \\\\.\\pipe\\ listing, PipeSecurity and message mode";
            }
        }
    }

    public class ServerClientTests
    {
        /// <summary>
        /// Its methods are private and never called in this file; the tests reach them only through
        /// the names passed to SendMessageSync and SendMessageAsync, so renaming either method
        /// breaks those tests.
        /// </summary>
        private class Receiver
        {
            /// <summary>
            /// A blocking collection lets a test wait, with a timeout, for each note the handler
            /// adds.
            /// </summary>
            internal readonly BlockingCollection<string> Notes = new BlockingCollection<string>();

            private string customreceiver_join(string[] args)
            {
                return string.Join(" ", args);
            }

            private void customreceiver_note(string text)
            {
                Notes.Add(text);
            }
        }

        private static string NewRoot()
        {
            // Eight hex digits of a GUID in N format, such as npt3f2a9c01, give each test its own
            // root, so pipes from other tests or earlier runs are not found.
            return "npt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [WindowsFact]
        public void ClientMessageReachesServerHandlerAndItsAnswerComesBack()
        {
            string root = NewRoot();
            using (Server server = new Server())
            using (Client client = new Client())
            {
                server.Connect(new Receiver(), root);
                client.Connect(new Receiver(), root);

                // The list holds a single string array, the one argument of customreceiver_join,
                // which joins it into "join meeting".
                object answer = client.SendMessageSync(new List<object> { new[] { "join", "meeting" } }, "customreceiver_join");

                Assert.Equal("join meeting", answer);
            }
        }

        [Fact]
        public void SyncSendToAnUnknownClientThrows()
        {
            var server = new Server();

            // Assert.Throws matches the exact type, so a subclass of Exception would fail here; no
            // pipe is opened, so this runs off Windows too.
            Assert.Throws<Exception>(() => server.SendMessageSync(new List<object> { "note" }, "nobody", "customreceiver_note"));
        }

        [Fact]
        public void AnswerGivenInTimeIsNotReplacedByItsTimeout()
        {
            var answer = new NamedPipes.Message_objects.Answer(50, "id");
            int completed = 0;
            // Interlocked keeps the count exact should the event be raised on another thread.
            answer.TaskCompleted += (sender, e) => Interlocked.Increment(ref completed);

            answer.trigger("reply");
            // The sleep outlasts the 50 given to Answer, so a later completion would have had time
            // to fire; the count must still be 1 and the retval the triggered one.
            Thread.Sleep(300);

            Assert.Equal("reply", answer.retval);
            Assert.Equal(1, completed);
        }

        [WindowsFact]
        public void SecondClientIsHeardToo()
        {
            string root = NewRoot();
            Receiver receiver = new Receiver();
            using (Server server = new Server())
            using (Client first = new Client())
            using (Client second = new Client())
            {
                server.Connect(receiver, root);
                first.Connect(new Receiver(), root);
                second.Connect(new Receiver(), root);

                Assert.True(first.SendMessageAsync(new List<object> { "one" }, "customreceiver_note"));
                Assert.True(second.SendMessageAsync(new List<object> { "two" }, "customreceiver_note"));

                string a, b;
                // Each take waits up to 5000 ms for a note to arrive.
                Assert.True(receiver.Notes.TryTake(out a, 5000));
                Assert.True(receiver.Notes.TryTake(out b, 5000));
                // Both notes share one receiver and may arrive in either order, so they are sorted
                // before comparing.
                Assert.Equal(new[] { "one", "two" }, new[] { a, b }.OrderBy(x => x));
            }
        }
    }
}
