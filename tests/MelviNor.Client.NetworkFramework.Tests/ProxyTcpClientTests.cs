using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MelviNor.Client.NetworkFramework.Sockets;
using Xunit;
using TcpClient = MelviNor.Client.NetworkFramework.Sockets.TcpClient;

namespace MelviNor.Client.NetworkFramework.Tests
{
    /// <summary>
    /// TcpClient through an HTTP proxy on 127.0.0.1 that answers CONNECT. One class, because
    /// TcpClient remembers the last authentication method in a static field.
    /// </summary>
    public class ProxyTcpClientTests : IDisposable
    {
        /// <summary>
        /// Sent in the Digest challenge and used again by IsValidDigest, so both places must see
        /// the same value.
        /// </summary>
        private const string Nonce = "dcd98b7102dd2f0e8b11d0f600bfb0c093";
        /// <summary>
        /// Port 0 lets the OS pick a free port; Port reads it back after Start.
        /// </summary>
        private readonly TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);

        public ProxyTcpClientTests()
        {
            proxy.Start();
        }

        private int Port
        {
            get { return ((IPEndPoint)proxy.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Answers CONNECT requests, several on one connection: 407 with a body and the
        /// challenges that challengesFor gives for the Proxy-Authorization (null if none); when it
        /// gives none, 200, then echoes one line through the tunnel.
        /// </summary>
        private void ServeProxy(Func<string, string[]> challengesFor)
        {
            // Accepts connections until Dispose stops the listener. AcceptTcpClient then throws,
            // which ends the loop.
            Task.Run(() =>
            {
                while (true)
                {
                    System.Net.Sockets.TcpClient connection;
                    try { connection = proxy.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    Task.Run(() => Serve(connection, challengesFor));
                }
            });
        }

        private void Serve(System.Net.Sockets.TcpClient connection, Func<string, string[]> challengesFor)
        {
            using (connection)
            {
                var stream = connection.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                while (true)
                {
                    string line, authorization = null;
                    // Header lines are read up to the blank line that ends a request. A null line
                    // means the client closed the connection.
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        if (line.StartsWith("Proxy-Authorization: "))
                            authorization = line.Substring("Proxy-Authorization: ".Length);
                    }
                    if (line == null)
                        return;
                    string[] challenges = challengesFor(authorization);
                    string reply = challenges == null
                        ? "HTTP/1.1 200 Connection established\r\n\r\n"
                        : "HTTP/1.1 407 Proxy Authentication Required\r\n" +
                          string.Concat(challenges.Select(c => "Proxy-Authenticate: " + c + "\r\n")) +
                          "Content-Length: 13\r\n\r\naccess-denied";
                    byte[] bytes = Encoding.ASCII.GetBytes(reply);
                    stream.Write(bytes, 0, bytes.Length);
                    if (challenges == null)
                    {
                        // After the 200, one line is echoed through the tunnel and the connection
                        // is closed, so ReadToEnd in ConnectThrough returns.
                        bytes = Encoding.ASCII.GetBytes("tunnel:" + reader.ReadLine());
                        stream.Write(bytes, 0, bytes.Length);
                        return;
                    }
                }
            }
        }

        private static string Md5Hex(string text)
        {
            // Lowercase hex, as Digest authentication compares hashes.
            return string.Concat(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static string Field(string header, string name)
        {
            // Takes the value with or without quotes, up to a comma or a quote. A missing field
            // gives an empty string.
            var match = System.Text.RegularExpressions.Regex.Match(header, name + "=\"?([^\",]*)\"?");
            return match.Groups[1].Value;
        }

        private static bool IsValidDigest(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Digest "))
                return false;
            // Digest with qop=auth: HA1 = MD5(user:realm:password), HA2 = MD5(method:uri),
            // response = MD5(HA1:nonce:nc:cnonce:auth:HA2). The user is the domain and name joined
            // by a backslash, and the realm is the challenge's "office".
            string ha1 = Md5Hex("corp\\alice:office:secret");
            string ha2 = Md5Hex("CONNECT:target.example:443");
            string expected = Md5Hex(ha1 + ":" + Nonce + ":" + Field(authorization, "nc") + ":" + Field(authorization, "cnonce") + ":auth:" + ha2);
            return Field(authorization, "username") == "corp\\alice" && Field(authorization, "uri") == "target.example:443"
                && Field(authorization, "response") == expected;
        }

        /// <summary>
        /// Connects through the proxy with the given account and returns the tunnel's echo.
        /// </summary>
        private string ConnectThrough(string domain, string username, string password)
        {
            var client = new TcpClient
            {
                HttpProxyHostname = "127.0.0.1",
                HttpProxyPort = Port,
                HttpProxyDomain = domain,
                HttpProxyUsername = username,
                HttpProxyPassword = password
            };
            client.Connect("target.example", 443);
            using (var stream = client.GetStream())
            {
                // Five bytes: "ping" and the newline that ends the line the proxy reads.
                stream.Write(Encoding.ASCII.GetBytes("ping\n"), 0, 5);
                return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
            }
        }

        [Fact]
        public void Connect_AnswersADigestChallengeAndOpensTheTunnel()
        {
            ServeProxy(a => IsValidDigest(a) ? null : new[] { "Digest realm=\"office\", qop=\"auth\", nonce=\"" + Nonce + "\"" });
            Assert.Equal("tunnel:ping", ConnectThrough("corp", "alice", "secret"));
        }

        [Fact]
        public void Connect_TriesEachOfferedMethodAndPassesOnTheLastRefusal()
        {
            // Clears the remembered method, so this test starts from the Basic offer and is not
            // affected by earlier tests.
            typeof(TcpClient).GetField("lastAuthenticationHeader", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Basic credentials fail the Digest check and get another 407, so the client must move
            // on to Digest. It must also pick "auth" from the qop list, because IsValidDigest
            // hashes with auth.
            ServeProxy(a => IsValidDigest(a) ? null : new[] { "Basic realm=\"office\"", "Digest realm=\"office\", qop=\"auth,auth-int\", nonce=\"" + Nonce + "\"" });

            Assert.Equal("tunnel:ping", ConnectThrough("corp", "alice", "secret"));
            // With a wrong password every method is refused, and the last refusal must surface as
            // an AuthenticationException.
            Assert.Throws<AuthenticationException>(() => ConnectThrough("corp", "alice", "wrong"));
        }

        private static readonly byte[] ServerChallenge = { 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// The proxy's side of NTLMv2: a challenge for a negotiate message, and a check of the
        /// NTProofStr of an authenticate message for User/Domain/Password, whose NT hash
        /// (MD4 of the UTF-16 password) is the published a4f49c40...
        /// </summary>
        private static string[] NtlmChallengesFor(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("NTLM "))
                return new[] { "NTLM" };
            byte[] message = Convert.FromBase64String(authorization.Substring(5));
            // Byte 8 holds the NTLM message type: 1 is negotiate and 3 is authenticate.
            if (message[8] == 1)
            {
                byte[] challenge = new byte[48];
                Encoding.ASCII.GetBytes("NTLMSSP\0").CopyTo(challenge, 0);
                challenge[8] = 2;
                BitConverter.GetBytes(0x00088201u).CopyTo(challenge, 20);
                // In the challenge message the flags sit at offset 20 and the 8-byte server
                // challenge at offset 24.
                ServerChallenge.CopyTo(challenge, 24);
                return new[] { "NTLM " + Convert.ToBase64String(challenge) };
            }
            // Reads a security buffer field: a ushort length at the offset and an int32 data
            // offset 4 bytes later. Offset 20 is the NT response and offset 36 is the user name.
            Func<int, byte[]> field = offset => message.Skip(BitConverter.ToInt32(message, offset + 4)).Take(BitConverter.ToUInt16(message, offset)).ToArray();
            byte[] ntHash = Enumerable.Range(0, 16).Select(i => Convert.ToByte("a4f49c406510bdcab6824ee7c30fd852".Substring(i * 2, 2), 16)).ToArray();
            // NTOWFv2 is HMAC-MD5, keyed with the NT hash, over the UTF-16 upper-cased user name
            // followed by the domain as given.
            byte[] ntowfv2 = new HMACMD5(ntHash).ComputeHash(Encoding.Unicode.GetBytes("USERDomain"));
            byte[] ntResponse = field(20);
            // NTProofStr is HMAC-MD5 over the server challenge plus the response after its first
            // 16 bytes; it must equal those first 16 bytes.
            byte[] proof = new HMACMD5(ntowfv2).ComputeHash(ServerChallenge.Concat(ntResponse.Skip(16)).ToArray());
            bool valid = proof.SequenceEqual(ntResponse.Take(16)) && Encoding.Unicode.GetString(field(36)) == "User";
            return valid ? null : new[] { "NTLM" };
        }

        [Fact]
        public void Connect_AnswersAnNtlmChallengeOnOneConnection()
        {
            ServeProxy(NtlmChallengesFor);
            Assert.Equal("tunnel:ping", ConnectThrough("Domain", "User", "Password"));
        }

        [Fact]
        public void Connect_WithoutAccountThrowsTheProxysChallenges()
        {
            // This proxy never accepts, so a client without an account must throw with the offered
            // methods.
            ServeProxy(a => new[] { "Basic realm=\"office\"", "NTLM" });
            var client = new TcpClient { HttpProxyHostname = "127.0.0.1", HttpProxyPort = Port };

            var error = Assert.Throws<AuthenticationException>(() => client.Connect("target.example", 443));

            Assert.Equal(new[] { "Basic", "NTLM" }, error.AuthenticationHeaders.Select(h => h.Method));
            // Method and token are split at the first space, so a bare "NTLM" has an empty token.
            Assert.Equal(new[] { "realm=\"office\"", "" }, error.AuthenticationHeaders.Select(h => h.Token));
            Assert.True(WebClientEx.NeedsAuthentication("target.example", 443, "127.0.0.1", Port));
        }

        [Fact]
        public void Connect_ThroughAnOpenProxyNeedsNoAuthentication()
        {
            ServeProxy(a => null);
            // A proxy that sends no challenge needs no account, so null credentials must still
            // open the tunnel.
            Assert.Equal("tunnel:ping", ConnectThrough(null, null, null));
        }

        public void Dispose()
        {
            proxy.Stop();
        }
    }
}
