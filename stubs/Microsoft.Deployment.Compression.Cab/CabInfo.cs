// Stand-in for WiX's Microsoft.Deployment.Compression.Cab where the build does not run on Windows: on
// Windows 015 references the real one from the NuGet package wix 3.14.1, which unpacks through Windows'
// cabinet.dll, which these machines lack. Only the members 015 calls; Unpack hands the real work to the
// cabextract program (Debian package cabextract).
using System.Diagnostics;
using System.IO;

namespace Microsoft.Deployment.Compression.Cab
{
    public class CabInfo
    {
        private readonly string path;

        public CabInfo(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Extracts every file of the cabinet into destDirectory, keeping the folders stored in it.
        /// </summary>
        public void Unpack(string destDirectory)
        {
            Directory.CreateDirectory(destDirectory);

            ProcessStartInfo psi = new ProcessStartInfo("cabextract");
            psi.Arguments = "-q -d \"" + destDirectory + "\" \"" + path + "\"";
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;

            using (Process process = Process.Start(psi))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException("Cannot unpack " + path + ": " + error);
            }
        }
    }
}
