// Console start of the REST API stand-in (see RestApiServer.cs):
//   mono RestApiServer.exe [--port 8080] [--session-minutes 60] [--user name:password[:email]]...
// then give the client "http://127.0.0.1:<port>" as its server name. Enter stops it (without a
// console to read, it runs until it is killed).
using System;
using System.Collections.Generic;
using System.Threading;

namespace RestApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            double sessionMinutes = 60;
            var users = new List<string[]>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--session-minutes":
                        sessionMinutes = double.Parse(args[i + 1]);
                        break;
                    case "--user":
                        users.Add(args[i + 1].Split(':'));
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 1;
                }
            }
            using (var server = new RestApiServer(port, TimeSpan.FromMinutes(sessionMinutes)))
            {
                foreach (string[] user in users)
                    Console.WriteLine("user {0}: {1}", user[0], server.AddUser(user[0], user[1], user.Length > 2 ? user[2] : null));
                server.Start();
                Console.WriteLine("REST API stand-in at {0}/api/ (server name {0}); Enter stops it.", server.ServerName);
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
