// Plain stand-in for the operating system's multimedia devices (the audio endpoints with their
// volume and mute, this program's playback session, the video capture devices), which 017's
// MultimediaDeviceControl asks for. No device is enumerated here: it reports the devices it is
// configured with, read from the XML file named by the environment variable SYSTEM_MEDIA_DEVICES,
// else SystemMediaDevices.xml beside the program; with no file there are no devices.
//
//   <devices>
//     <audio name="Speakers" id="{guid}" flow="render" default="true" volume="0.8" muted="false" />
//     <audio name="Microphone" id="{guid}" flow="capture" />
//     <video name="Camera" mf="media foundation path" ds="directshow path" />
//   </devices>
//
// The file is read again when it changes. Volume and mute are kept in memory from then on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SystemMediaDevices
{
    public enum EndpointFlow
    {
        Render,
        Capture
    }

    public sealed class AudioEndpoint
    {
        private float volume;
        private bool muted;

        internal AudioEndpoint(string name, Guid id, EndpointFlow flow, float volume, bool muted)
        {
            Name = name;
            Id = id;
            Flow = flow;
            this.volume = volume;
            this.muted = muted;
        }

        public string Name { get; private set; }
        public Guid Id { get; private set; }
        public EndpointFlow Flow { get; private set; }
        public bool IsDefault { get; internal set; }

        /// <summary>Master volume as a scalar from 0 to 1.</summary>
        public float Volume
        {
            get { return volume; }
            set { volume = Math.Max(0f, Math.Min(1f, value)); MediaDevices.RaiseChanged(); }
        }

        public bool Muted
        {
            get { return muted; }
            set { muted = value; MediaDevices.RaiseChanged(); }
        }
    }

    public sealed class CaptureDevice
    {
        public string FriendlyName { get; internal set; }
        public string MFDevicePath { get; internal set; }
        public string DSDevicePath { get; internal set; }
    }

    public static class MediaDevices
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<Guid, AudioEndpoint> known = new Dictionary<Guid, AudioEndpoint>();
        private static List<AudioEndpoint> endpoints = new List<AudioEndpoint>();
        private static List<CaptureDevice> captureDevices = new List<CaptureDevice>();
        private static string loadedPath;
        private static DateTime loadedStamp;
        private static FileSystemWatcher watcher;
        private static float sessionVolume = 1f;
        private static bool sessionMuted;

        /// <summary>
        /// Raised when a volume or mute changes, or when the configuration file changes.
        /// </summary>
        public static event EventHandler Changed;

        public static IList<AudioEndpoint> AudioEndpoints
        {
            get { lock (sync) { Load(); return endpoints.ToList(); } }
        }

        public static IList<CaptureDevice> CaptureDevices
        {
            get { lock (sync) { Load(); return captureDevices.ToList(); } }
        }

        /// <summary>Volume of this program's own playback session, from 0 to 1.</summary>
        public static float SessionVolume
        {
            get { return sessionVolume; }
            set { sessionVolume = Math.Max(0f, Math.Min(1f, value)); RaiseChanged(); }
        }

        public static bool SessionMuted
        {
            get { return sessionMuted; }
            set { sessionMuted = value; RaiseChanged(); }
        }

        internal static void RaiseChanged()
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        private static string ConfigPath
        {
            get
            {
                return Environment.GetEnvironmentVariable("SYSTEM_MEDIA_DEVICES")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemMediaDevices.xml");
            }
        }

        private static void Load()
        {
            string path = ConfigPath;
            DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (path == loadedPath && stamp == loadedStamp)
            {
                return;
            }
            loadedPath = path;
            loadedStamp = stamp;
            Watch(path);

            var root = stamp == DateTime.MinValue ? new XElement("devices") : XElement.Load(path);
            var audio = new List<AudioEndpoint>();
            foreach (var e in root.Elements("audio"))
            {
                var id = Guid.Parse((string)e.Attribute("id"));
                AudioEndpoint endpoint;
                if (!known.TryGetValue(id, out endpoint))
                {
                    endpoint = new AudioEndpoint((string)e.Attribute("name"), id,
                        (string)e.Attribute("flow") == "capture" ? EndpointFlow.Capture : EndpointFlow.Render,
                        (float?)e.Attribute("volume") ?? 1f, (bool?)e.Attribute("muted") ?? false);
                    known.Add(id, endpoint);
                }
                endpoint.IsDefault = (bool?)e.Attribute("default") ?? false;
                audio.Add(endpoint);
            }
            // As the system does, a flow with endpoints but none marked default takes its first one.
            foreach (EndpointFlow flow in Enum.GetValues(typeof(EndpointFlow)))
            {
                var ofFlow = audio.Where(a => a.Flow == flow).ToList();
                if (ofFlow.Count > 0 && !ofFlow.Any(a => a.IsDefault))
                {
                    ofFlow[0].IsDefault = true;
                }
            }
            endpoints = audio;
            captureDevices = root.Elements("video")
                .Select(e => new CaptureDevice { FriendlyName = (string)e.Attribute("name"), MFDevicePath = (string)e.Attribute("mf"), DSDevicePath = (string)e.Attribute("ds") })
                .ToList();
        }

        private static void Watch(string path)
        {
            if (watcher != null)
            {
                watcher.Dispose();
                watcher = null;
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(directory))
            {
                return;
            }
            watcher = new FileSystemWatcher(directory, Path.GetFileName(path));
            FileSystemEventHandler changed = (s, e) => RaiseChanged();
            watcher.Changed += changed;
            watcher.Created += changed;
            watcher.Deleted += changed;
            watcher.EnableRaisingEvents = true;
        }
    }
}
