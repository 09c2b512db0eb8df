using System;
using System.Media;
using System.Windows.Resources;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    /// <summary>
    /// Plays the notification sounds that ship as WPF resources (pack URIs).
    /// </summary>
    public static class AudioManager
    {
        /// <summary>
        /// Loads the wave resource and starts it without waiting for it to end.
        /// </summary>
        public static void PlaySound(Uri uri)
        {
            StreamResourceInfo resource = System.Windows.Application.GetResourceStream(uri);
            SoundPlayer player = new SoundPlayer(resource.Stream);
            player.Play();
        }
    }
}
