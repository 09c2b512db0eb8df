/*
 * Reads a named manifest resource from the given assembly and returns its whole content as text,
 * disposing the reader and the stream.
 */
using System.IO;
using System.Reflection;
using log4net;

namespace MelviNor.Utilities
{
    public class ResourceExtractor
    {
        public string GetEmbeddedResource(Assembly assembly, string resourceKey)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceKey))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
