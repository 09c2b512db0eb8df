using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NamedPipes
{
    /// <summary>
    /// Describes one pipe under \\.\pipe\ for the given root and current user, parsed from its full
    /// path.
    /// </summary>
    public class ToPipe
    {

        public enum pipetype
        {
            server      = 0,
            client      = 1,
            notset      = 2
        }

        public pipetype type { get; private set; }
        public string belongsToProcessId { get; private set; }
        public string appName { get; private set; } //the name of the application that belongs to that pipe (must be application name since commands sent will be invoked into that application's receivers)
        public string pipeName { get; private set; } //the name of the pipe to connect to in order to speak with the endpoint

        public ToPipe(string root, string path)
        {

            if (path.StartsWith(@"\\.\pipe\" + root + "\\" + Environment.UserName + @"\" + "server"))
            {
                type = pipetype.server;
            }
            else if (path.StartsWith(@"\\.\pipe\" + root + "\\" + Environment.UserName + @"\" + "client" + @"\"))
            {
                type = pipetype.client;
            }
            else
            {
                throw new FormatException();
            }

            string[] s = path.Split('\\');

            belongsToProcessId = s.ElementAt(s.Length - 1);
            appName            = s.ElementAt(s.Length - 2); 
            pipeName           = path.Remove(0,@"\\.\pipe\".Length); //this must be the format "\\\\.\\pipe\\ + pipename" to connect
        }

        /// <summary>
        /// The empty form with a null pipeName means "no server"; isServerOnline tests exactly
        /// that.
        /// </summary>
        public ToPipe()
        {
            type = pipetype.notset;
            belongsToProcessId = null;
            appName = null;
            pipeName = null;
        }
    }

    public static class NamedPipeExplorer
    {
        public static bool isServerOnline(string root)
        {
            var server = getServer(root);

            return server.pipeName != null;
        }

        public static ToPipe getServer(string root)
        {
            var files = getCollection(root);
            files = files.Where(x => x.StartsWith(@"\\.\pipe\" + root + "\\" + Environment.UserName + @"\" + "server")).ToList();
            if(files.Count == 0)
            {
                return new ToPipe();
            }
            // More than one server pipe for a root and user throws rather than picking one.
            if(files.Count > 1 )
            {
                throw new Exception("servers too numerous for that user");
            }
            return new ToPipe(root, files[0]);
        }

        public static List<ToPipe> getClients(string root)
        {
            var files = getCollection(root);
            files = files.Where(x => x.StartsWith(@"\\.\pipe\" + root + "\\" + Environment.UserName + @"\" + "client" + @"\")).ToList();
            if(files.Count == 0)
            {
                return new List<ToPipe>();
            }
            List<ToPipe> toReturn = new List<ToPipe>();
            foreach(string x in files)
            {
                toReturn.Add(new ToPipe(root, x));
            }
            return toReturn;

        }

        private static List<string> getCollection(string root)
        {
            List<string> files = new List<string>();
            try
            {
                // Any listing failure leaves the list empty, which reads as "no pipes" to every
                // caller.
                files = Directory.GetFiles(@"\\.\pipe\").ToList<string>(); //use system.io explorer to find all named pipes matching our root
            }
            catch
            {
                //exception not held in memory, voiding this policy as we dont know which errors are rised during a GetFiles
            }

            // Keeps only pipes under this root and the current user name, so other users' pipes
            // are never seen.
            files = files.Where(x => x.StartsWith(@"\\.\pipe\" + root + "\\" + Environment.UserName)).ToList();
            return files;
        }
    }
}
