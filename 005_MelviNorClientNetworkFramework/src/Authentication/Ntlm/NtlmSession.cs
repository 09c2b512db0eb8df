using System;
using System.Text;

namespace MelviNor.Client.NetworkFramework.Authentication.Ntlm
{
    /// <summary>
    /// One connection-oriented NTLMv2 exchange (MS-NLMP): negotiate message, the server's
    /// challenge, then the authenticate message answering it.
    /// </summary>
    public class NtlmSession
    {
        private const uint NEGOTIATE_UNICODE = 0x00000001;
        private const uint NEGOTIATE_OEM = 0x00000002;
        private const uint REQUEST_TARGET = 0x00000004;
        private const uint NEGOTIATE_NTLM = 0x00000200;
        private const uint NEGOTIATE_ALWAYS_SIGN = 0x00008000;
        private const uint NEGOTIATE_EXTENDED_SESSIONSECURITY = 0x00080000;
        private const uint NEGOTIATE_128 = 0x20000000;
        private const uint NEGOTIATE_56 = 0x80000000;

        /// <summary>
        /// Eight bytes including the trailing zero; every NTLM message starts with them.
        /// </summary>
        private static readonly byte[] Signature = Encoding.ASCII.GetBytes("NTLMSSP\0");

        private readonly string workstation;
        private readonly string domain;
        private readonly string username;
        private readonly string password;

        /// <summary>
        /// Offered in the negotiate message; processChallengeMessage replaces this with the
        /// server's flags.
        /// </summary>
        private uint flags = NEGOTIATE_UNICODE | NEGOTIATE_OEM | REQUEST_TARGET | NEGOTIATE_NTLM | NEGOTIATE_ALWAYS_SIGN
            | NEGOTIATE_EXTENDED_SESSIONSECURITY | NEGOTIATE_128 | NEGOTIATE_56;
        private byte[] serverChallenge;
        private byte[] targetInfo;

        internal NtlmSession(string workstation, string domain, string username, string password)
        {
            this.workstation = workstation;
            this.domain = domain;
            this.username = username;
            this.password = password;
        }

        public byte[] generateNegotiateMessage()
        {
            // Signature, type 1, flags, then the domain and workstation security buffers: 8 + 4 +
            // 4 + 8 + 8 = 32 bytes.
            byte[] message = new byte[32];
            Buffer.BlockCopy(Signature, 0, message, 0, 8);
            WriteUInt32(message, 8, 1);
            WriteUInt32(message, 12, flags);
            // Empty domain and workstation fields, both pointing at the end of the message.
            WriteSecurityBuffer(message, 16, 0, 32);
            WriteSecurityBuffer(message, 24, 0, 32);
            return message;
        }

        public void processChallengeMessage(byte[] message)
        {
            if (message.Length < 32 || Encoding.ASCII.GetString(message, 0, 8) != "NTLMSSP\0" || BitConverter.ToUInt32(message, 8) != 2)
            {
                throw new ArgumentException("Not an NTLM challenge message");
            }
            // From here on the server's flags decide the name encoding and the flags sent back in
            // the authenticate message.
            flags = BitConverter.ToUInt32(message, 20);
            serverChallenge = new byte[8];
            Buffer.BlockCopy(message, 24, serverChallenge, 0, 8);

            targetInfo = new byte[0];
            // Target info is a security buffer with a 16-bit length at 40 and a 32-bit offset at
            // 44. If it is missing or runs past the message, an empty one is used.
            if (message.Length >= 48)
            {
                int length = BitConverter.ToUInt16(message, 40);
                int offset = BitConverter.ToInt32(message, 44);
                if (length > 0 && offset + length <= message.Length)
                {
                    targetInfo = new byte[length];
                    Buffer.BlockCopy(message, offset, targetInfo, 0, length);
                }
            }
        }

        public byte[] generateAuthenticateMessage()
        {
            // processChallengeMessage must run first, because the server challenge goes into both
            // responses.
            if (serverChallenge == null)
            {
                throw new InvalidOperationException("No challenge processed");
            }

            // Only the user name is upper-cased; the domain is used as given. The hash inputs are
            // always UTF-16, whatever the flags say.
            byte[] ntowfv2 = Algorithms.hmacMd5(
                Algorithms.md4(Encoding.Unicode.GetBytes(password)),
                Encoding.Unicode.GetBytes(username.ToUpperInvariant() + domain));
            byte[] clientChallenge = Algorithms.nonce(8);

            // Blob: version bytes 1, 1 and six zero bytes, the UTC time in 100 ns ticks, the
            // client challenge, four zeros, the target info, four zeros.
            byte[] temp = Algorithms.concat(
                new byte[] { 1, 1, 0, 0, 0, 0, 0, 0 },
                BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()),
                clientChallenge,
                new byte[4],
                targetInfo,
                new byte[4]);
            byte[] ntProof = Algorithms.hmacMd5(ntowfv2, serverChallenge, temp);
            byte[] ntResponse = Algorithms.concat(ntProof, temp);
            // A 16-byte HMAC plus the same 8-byte client challenge that is in the blob: 24 bytes.
            byte[] lmResponse = Algorithms.concat(Algorithms.hmacMd5(ntowfv2, serverChallenge, clientChallenge), clientChallenge);

            // Names are sent as UTF-16 only if the server kept the Unicode flag, otherwise as
            // ASCII.
            bool unicode = (flags & NEGOTIATE_UNICODE) != 0;
            Encoding encoding = unicode ? Encoding.Unicode : Encoding.ASCII;
            byte[] domainBytes = encoding.GetBytes(domain);
            byte[] userBytes = encoding.GetBytes(username);
            byte[] workstationBytes = encoding.GetBytes(workstation);

            byte[][] payload = { lmResponse, ntResponse, domainBytes, userBytes, workstationBytes };
            // Signature, type 3, six 8-byte security buffers from 12 to 59, then flags at 60, so
            // the payload starts at 64.
            byte[] header = new byte[64];
            Buffer.BlockCopy(Signature, 0, header, 0, 8);
            WriteUInt32(header, 8, 3);
            int offset = header.Length;
            for (int i = 0; i < payload.Length; i++)
            {
                // Buffers are written in payload order: a 24-byte LM response at 64 puts the NT
                // response at 88. The concat below must keep this order.
                WriteSecurityBuffer(header, 12 + i * 8, payload[i].Length, offset);
                offset += payload[i].Length;
            }
            // No session key exchange: an empty EncryptedRandomSessionKey field.
            WriteSecurityBuffer(header, 52, 0, offset);
            // OEM is cleared when Unicode is in use, so only one encoding is claimed.
            WriteUInt32(header, 60, flags & ~(unicode ? NEGOTIATE_OEM : 0));

            return Algorithms.concat(header, lmResponse, ntResponse, domainBytes, userBytes, workstationBytes);
        }

        private static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
        }

        private static void WriteSecurityBuffer(byte[] buffer, int offset, int length, int dataOffset)
        {
            // Length and allocated length are written as the same 16-bit value; the offset is
            // 32-bit.
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)length), 0, buffer, offset, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)length), 0, buffer, offset + 2, 2);
            WriteUInt32(buffer, offset + 4, (uint)dataOffset);
        }
    }
}
