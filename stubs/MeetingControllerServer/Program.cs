// Stand-in meeting controller, console program:
//   MeetingControllerServer.exe [--port N] --meeting <meetingId>:<encryptionKey>[:<title>] ...
//                               [--user <sessionId>:<userId>:<display name>] ...
// Listens on 127.0.0.1 (port 0 picks a free one) until Ctrl+C.
using System;
using System.Threading;

namespace MeetingControllerServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 0;
            var meetings = new System.Collections.Generic.List<string[]>();
            var users = new System.Collections.Generic.List<string[]>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--meeting": meetings.Add(args[i + 1].Split(new[] { ':' }, 3)); break;
                    case "--user": users.Add(args[i + 1].Split(new[] { ':' }, 3)); break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            if (meetings.Count == 0 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: MeetingControllerServer [--port N] --meeting <meetingId>:<encryptionKey>[:<title>] ... [--user <sessionId>:<userId>:<name>] ...");
                return 2;
            }

            var server = new MeetingControllerServer(port) { Log = Console.Out };
            foreach (var meeting in meetings)
            {
                server.AddMeeting(Guid.Parse(meeting[0]), Guid.Parse(meeting[1]), meeting.Length > 2 ? meeting[2] : "Meeting");
            }
            foreach (var user in users)
            {
                server.AddUser(Guid.Parse(user[0]), Guid.Parse(user[1]), user.Length > 2 ? user[2] : user[1]);
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            server.Start();
            Console.WriteLine("meeting controller stand-in listening on 127.0.0.1:{0}", server.Port);
            stop.WaitOne();
            server.Dispose();
            return 0;
        }
    }
}
