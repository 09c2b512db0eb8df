/*
 * Hashes a string's ASCII bytes with SHA-1 and returns uppercase hex, cut to a maximum length.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MelviNor.Client.Utilities.Registration.ToolBox
{
    internal static class Hasher
    {
        public static String HashSh1(this String value, int maxlength)
        {
            if (value == null) return null;

            var bytes = Encoding.ASCII.GetBytes(value);
            var hash = new SHA1Managed().ComputeHash(bytes);

            var hex = String.Empty;
            foreach (var x in hash)
            {
                hex += String.Format("{0:X2}", x);
            }

            // SHA-1 gives 20 bytes, so 40 hex characters; cutting happens only when maxlength is
            // below 40.
            return (hex.Length <= maxlength) ? hex : hex.Substring(0, maxlength);
        }
    }
}
