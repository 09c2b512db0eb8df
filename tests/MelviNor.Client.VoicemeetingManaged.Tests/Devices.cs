using System;
using System.IO;

namespace MelviNor.Client.VoicemeetingManaged.Tests
{
    /// <summary>
    /// Configures the system device stand-in with one speaker, one mic (fresh ids each time) and the
    /// given cameras, through its own file.
    /// </summary>
    internal sealed class Devices
    {
        public readonly Guid Speaker = Guid.NewGuid();
        public readonly Guid OtherSpeaker = Guid.NewGuid();
        public readonly Guid Mic = Guid.NewGuid();

        public Devices(string cameras = "")
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path,
                "<devices>" +
                "<audio name='Speakers' id='" + OtherSpeaker + "' flow='render' volume='0.5' />" +
                "<audio name='Headset Earphone' id='" + Speaker + "' flow='render' default='true' volume='0.8' />" +
                "<audio name='Headset Microphone' id='" + Mic + "' flow='capture' volume='0.6' />" +
                cameras + "</devices>");
            Environment.SetEnvironmentVariable("SYSTEM_MEDIA_DEVICES", path);
        }
    }
}
