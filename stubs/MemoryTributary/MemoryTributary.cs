// Stand-in for MemoryTributary, the outside memory stream class the client ships under its own
// licence (see the About box strings); not served as a package. This replacement is a plain
// MemoryStream with the two constructors 013 calls.
using System.IO;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// A stream held in memory: empty and growing, or over the given bytes.
    /// </summary>
    public class MemoryTributary : MemoryStream
    {
        public MemoryTributary()
        {
        }

        public MemoryTributary( byte[] source )
            : base( source )
        {
        }
    }
}
