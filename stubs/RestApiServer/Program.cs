// Console start of the REST API stand-in (see RestApiServer.cs):
//   mono RestApiServer.exe [--port 8080] [--meeting-controller 0] [--session-minutes 60]
//       [--user name:password[:email[:cause,...]]]... [--config CATEGORY:KEY=value]... [--filetypes extension:Category,...]
// (--meeting-controller starts the meeting controller stand-in in the same process on that port,
// 0 for a free one; a user's causes are the activation steps still required, as
// licenseAgreementRequired; device registration keys are printed as they are made; --config sets
// one configuration value over the built-in ones; --filetypes replaces the supported file types),
// then give the client "http://127.0.0.1:<port>" as its server name. Enter stops it (without a
// console to read, it runs until it is killed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MelviNor.Client.RestApiClient.MetaData;

namespace RestApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (RestApiServer server = Start(args))
            {
                if (server == null)
                    return 1;
                Console.WriteLine("REST API stand-in at {0}/api/ (server name {0}); Enter stops it.", server.ServerName);
                if (server.MeetingController != null)
                    Console.WriteLine("meeting controller stand-in listening on 127.0.0.1:{0}", server.MeetingController.Port);
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        /// <summary>
        /// The server the command line describes, started; null after an unknown option.
        /// </summary>
        public static RestApiServer Start(string[] args)
        {
            int port = 8080;
            int? meetingControllerPort = null;
            double sessionMinutes = 60;
            var users = new List<string[]>();
            var configurations = new List<string>();
            string fileTypes = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--meeting-controller":
                        meetingControllerPort = int.Parse(args[i + 1]);
                        break;
                    case "--session-minutes":
                        sessionMinutes = double.Parse(args[i + 1]);
                        break;
                    case "--user":
                        users.Add(args[i + 1].Split(':'));
                        break;
                    case "--config":
                        configurations.Add(args[i + 1]);
                        break;
                    case "--filetypes":
                        fileTypes = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return null;
                }
            }
            var server = new RestApiServer(port, TimeSpan.FromMinutes(sessionMinutes));
            server.RegistrationKeySent = (user, key) => Console.WriteLine("registration key for {0}: {1}", user, key);
            foreach (string[] user in users)
                Console.WriteLine("user {0}: {1}", user[0], server.AddUser(user[0], user[1], user.Length > 2 ? user[2] : null, user.Length > 3 ? user[3].Split(',') : new string[0]));
            foreach (string configuration in configurations)
            {
                int colon = configuration.IndexOf(':'), equals = configuration.IndexOf('=');
                server.Configure(configuration.Substring(0, colon), configuration.Substring(colon + 1, equals - colon - 1), configuration.Substring(equals + 1));
            }
            if (fileTypes != null)
            {
                server.FileTypes.Clear();
                foreach (string[] fileType in fileTypes.Split(',').Select(t => t.Split(':')))
                    server.FileTypes.Add(new UploadFileTypeMeta { extension = fileType[0], extensionCategory = fileType[1] });
            }
            if (meetingControllerPort != null)
                server.StartMeetingController(meetingControllerPort.Value, Console.Out);
            server.Start();
            return server;
        }
    }
}
