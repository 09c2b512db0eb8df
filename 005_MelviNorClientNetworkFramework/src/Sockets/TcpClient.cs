/*
 * Opens a TCP connection to a target, either directly or through an HTTP proxy with a CONNECT
 * request, and negotiates proxy authentication after a 407 reply. Connect first retries the method
 * remembered from the last attempt, which is held in a static field shared by all instances. On an
 * AuthenticationException it walks the proxy's challenges in order using Negotiate, Basic, Digest
 * or NTLM. Each attempt connects a new socket to the proxy, writes the CONNECT head, parses the
 * reply with HttpHeader and drains its body. A 407 throws AuthenticationException carrying the new
 * challenges, and any other non-200 status throws SocketException. On success, Client holds the
 * tunneled connection, read and written through GetStream.
 */
using MelviNor.Client.NetworkFramework.Authentication.Ntlm;
using log4net;
using System;
using System.Diagnostics;
using System.IdentityModel;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.IO;

namespace MelviNor.Client.NetworkFramework.Sockets
{
    /// <summary>
    /// TCP连接工具类， 该类支持ntlm、basic、digest三种认证方式。
    /// ntlm算法太复杂而使用第三方提供的算法库
    /// </summary>
    public class TcpClient : IDisposable
    {
        /// <summary>
        /// 除去ntlm算法，剩下的两种算法协商方式
        /// 代理的询问有多次，有可能先问negotiate，
        /// 试了negotiate，发现代理不支持，就需要换成前面的basic，然后再次协商，
        /// 如果再次协商的结果是需要ntlm算法，这时候需要调用ntlm算法
        /// </summary>
        private static AuthenticationHeader lastAuthenticationHeader;
        /// <summary>
        /// windows认证需要的帐户信息
        /// </summary>
        public NetworkCredential ProxyCredentials { get; set; }
        /// <summary>
        /// 所使用的代理域名
        /// </summary>
        public string HttpProxyHostname { get; set; }
        /// <summary>        
        /// 代理的端口        
        /// </summary>        
        public int HttpProxyPort { get; set; }

        // 代理服务器帐户相关信息域、用户名、密码
        public string HttpProxyDomain { get; set; }
        /// <summary>
        /// Username and password feed Basic, Digest and NTLM. A null username makes Connect rethrow
        /// the challenges instead of trying those methods; Negotiate uses ProxyCredentials instead.
        /// </summary>
        public string HttpProxyUsername { get; set; }
        public string HttpProxyPassword { get; set; }

        /// <summary>        
        /// 代理连接成功后为true        
        /// </summary>  
        public bool Connected { get; private set; }
        /// <summary>        
        /// The native socket        
        /// </summary>        
        public Socket Client { get; private set; }

        private readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The Client from this constructor serves only the direct path. Each proxy attempt
        /// replaces it with a new socket that does not get these settings, though a new socket's
        /// timeouts are also 0 by default.
        /// </summary>
        public TcpClient()
        {
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);

            //连接成功后立修改收发缓冲的超时时间成无限
            this.Client.ReceiveTimeout = 0;
            this.Client.SendTimeout = 0;
        }


        /// <summary>
        /// 构造TcpClient
        /// </summary>
        /// <param name="hostname">Http代理主机名</param>
        /// <param name="port">Http代理端口</param>
        public TcpClient(string hostname, int port) : this()
        {
            // This runs before any object initializer, so the proxy properties are still unset and
            // this overload always connects directly; a failure escapes the constructor.
            Connect(hostname, port);
        }

        /// <summary>
        /// 类似于StreamWriter的Write()
        /// 实现格式化写发给http代理服务端
        /// </summary>
        /// <param name="writer">StreamWriter</param>
        /// <param name="format">待写入的字符串</param>
        /// <param name="args">待替换的参数</param>
        private void Write(StreamWriter writer, string format, params object[] args)
        {
            string s = string.Format(format, args);
            writer.Write(s);
        }

        /// <summary>
        /// 与http代理协商，连接http代理
        /// 若代理服务器不需要认证，则可直接协商
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="hostname">hostname:port</param>
        /// <param name="port">目的地址:端口</param>
        /// <param name="authenticationString">协商字符串</param>
        private void HttpProxyConnect(StreamWriter writer, string hostname, int port, string authenticationString = null)
        {
            // The product version of the calling assembly's file goes into the User-Agent next to
            // the OS version string.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);
            // The request line names the target, for example CONNECT example.org:443 HTTP/1.1; the
            // proxy's own address appears nowhere because the socket is already connected to it.
            string connectionString = string.Format("CONNECT {0}:{1} HTTP/1.1\r\n", hostname, port);
            connectionString += string.Format("User-Agent: {0} {1}/{2}\r\n", "TOD", Environment.OSVersion.ToString(), fvi.ProductVersion);
            connectionString += string.Format("Host: {0}\r\n", hostname);
            connectionString += "Content-Length: 0\r\n";
            // Keep-Alive asks the proxy to hold the connection open after a 407, which the NTLM
            // exchange needs because both of its requests travel on one socket.
            connectionString += "Proxy-Connection: Keep-Alive \r\n";

            if (authenticationString != null)
            {
                connectionString += string.Format("Proxy-Authorization: {0}\r\n\r\n", authenticationString);
            }
            else
            {
                // 不需要认证则立刻结束
                connectionString += "\r\n";
            }
            // StreamWriter buffers, so Flush is what puts the head on the wire; without it the
            // following read would wait for a reply to a request that was never sent.
            writer.Write(connectionString);
            writer.Flush();
        }

        /// <summary>
        /// 与http代理协商，连接http代理
        /// 仅仅连接代理，但使用时不是仅仅连接代理，是完成直接连接
        /// .NET3.5.要求使用Connect直接连接，但.NET4.0之后可以使用BeginConnect，但都不支持代理认证
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public void Connect(string hostname, int port)
        {
            logger.DebugFormat("Connection requested: {0}:{1}", hostname, port);
            // A null or empty proxy hostname means no proxy: Client connects straight to the
            // target and authentication never comes into play.
            if (string.IsNullOrEmpty(HttpProxyHostname))
            {
                // 无代理直接连接
                logger.DebugFormat("Direct connection started.");
                this.Client.Connect(hostname, port);
                logger.DebugFormat("Direct connection done.");
                return;
            }

            // isAuthenticated turns true only when TryConnectProxy returns true; failure holds the
            // latest AuthenticationException or SocketException from a tried method.
            bool isAuthenticated = false;
            Exception failure = null;
            logger.DebugFormat("Proxy connection started. {0}:{1}", HttpProxyHostname, HttpProxyPort);
            // The first try uses the static last header, so after one connection has
            // authenticated, later ones send credentials at once; when it is null a plain CONNECT
            // goes out. Only AuthenticationException is caught, so a SocketException from this try
            // leaves Connect directly.
            try
            {
                // 先使用最近一次的认证方式尝试
                isAuthenticated = TryConnectProxy(hostname, port, lastAuthenticationHeader);
            }
            catch (AuthenticationException ae)
            {
                // 代理需要认证的处理：AuthenticationException包含了认证方法和认证token
                foreach (var item in ae.AuthenticationHeaders)
                {
                    // Challenges are tried in the order the proxy sent them, and the first method
                    // whose attempt succeeds ends the loop.
                    logger.DebugFormat("Trying proxy method:{0}, Username:{1}", item.Method, HttpProxyUsername);
                    // 偏好Negotiate Authentication认证，尝试该方式认证
                    if (item.Method.ToUpper() == (AuthenticationHeaderMethods.NEGOTIATE.ToString()))
                    {
                        // 为实现Negotiate Authentication认证方式，需要代理服务器credentials信息
                        if (ProxyCredentials == null)
                        {
                            // Without ProxyCredentials, a Negotiate challenge ends the whole loop
                            // by rethrowing the original challenges, so methods listed after it
                            // are never tried.
                            logger.Debug("Proxy Credentials is null.");
                            throw new AuthenticationException(ae.AuthenticationHeaders);
                        }
                        // Negotiate协商认证
                        if (TryConnectProxy(hostname, port, item))
                        {
                            // Reached only when Negotiate succeeds; this call sits outside the
                            // inner try, so a failed Negotiate attempt throws straight out of
                            // Connect.
                            isAuthenticated = true;
                            break;
                        }
                    }

                    // 使用其他方式认证，basic、digest、ntlm等
                    // 为实现basic、digest、ntlm等，需要知道使用的账户和密码信息
                    if (HttpProxyUsername == null)
                    {
                        // A null username ends the loop for every remaining method by rethrowing
                        // the original challenges; an empty username is still tried.
                        logger.Debug("Proxy Username is null.");
                        throw new AuthenticationException(ae.AuthenticationHeaders);
                    }
                    else
                    {
                        try
                        {
                            // An unsupported method returns false and the loop moves on. A 407 or
                            // other non-200 reply throws and is kept as failure, so the next
                            // challenge is tried.
                            if (TryConnectProxy(hostname, port, item))
                            {
                                isAuthenticated = true;
                                break;
                            }
                        }
                        catch (AuthenticationException e)
                        {
                            logger.DebugFormat("Proxy method {0} failed.", item.Method);
                            failure = e;
                        }
                        catch (SocketException e)
                        {
                            logger.DebugFormat("Proxy method {0} failed.", item.Method);
                            failure = e;
                        }
                    }
                }
            }
            // 没有可用的认证方式
            if (!isAuthenticated)
            {
                // When every offered method failed, the last failure goes to the caller, e.g. the
                // 407 of a wrong password, so it can ask for the account again.
                if (failure != null)
                {
                    throw failure;
                }
                // Reached when no attempt failed with a kept exception, for example when the
                // challenge list was empty, named only unsupported schemes, or the remembered
                // header was unsupported.
                logger.Debug("None of the authentication methods is supported");
                throw new NotSupportedException();
            }
            logger.DebugFormat("Proxy connection done.");
        }

        /// <summary>
        /// 连接代理
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        private bool TryConnectProxy(string hostname, int port, AuthenticationHeader header)
        {
            // 记录最近的一次认证
            lastAuthenticationHeader = header;

            // 根据代理认证要求，发起连接
            if (header == null)
            {
                // 非代理认证
                ConnectNonAuthenticationProxy(hostname, port);
            }
            else if (header.Method.ToUpper() == "BASIC")
            {
                // Methods match case-insensitively through ToUpper; Basic needs nothing from the
                // challenge, so its realm token is not passed on.
                ConnectBasicProxy(hostname, port);
            }
            else if (header.Method.ToUpper() == "DIGEST")
            {
                ConnectDigestProxy(hostname, port, header);
            }
            else if (header.Method.ToUpper() == "NTLM")
            {
                // NTLM starts its own exchange with a negotiate message and reads the proxy's
                // challenge from that reply, so the initial token is not needed.
                ConnectNtlmProxy(hostname, port);
            }
            else if ((header.Method.ToUpper()) == AuthenticationHeaderMethods.NEGOTIATE.ToString())
            {
                ConnectNegotiateProxy(hostname, port);
            }
            else
            {
                // The header was stored as lastAuthenticationHeader before this check, so an
                // unsupported or failing method is still what the next Connect tries first.
                logger.WarnFormat("Unsupported authentication method: {0}", header.Method);
                return false;
            }
            // True means the proxy answered 200; each connect helper throws rather than returning
            // on any other outcome.
            return true;
        }

        /// <summary>
        /// 根据Content-Length值,读socket剩余的数据，否则后续继续读socket会出问题
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="number">需要读取的字符数</param>
        private void Skip(StreamReader reader, long number)
        {
            // Zero or less reads nothing, which covers a reply without Content-Length, since Reset
            // leaves it at 0.
            if (number <= 0)
            {
                return;
            }

            char[] buffer = new char[1024];
            long left = number;
            // Reads chunks of at most 1024 chars until the count is met or Read returns 0 at end
            // of stream; for example, 2500 reads 1024, 1024 and 452. With the ASCII readers used
            // here one char is one byte, so the count matches Content-Length.
            int length = reader.Read(buffer, 0, (buffer.Length < left) ? buffer.Length : (int)left);
            while (left > 0 && length > 0)
            {
                left -= length;
                length = reader.Read(buffer, 0, (buffer.Length < left) ? buffer.Length : (int)left);
            }
        }

        /// <summary>
        /// 发起连接代理请求
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="reader"></param>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <param name="authenticationToken"></param>
        /// <returns></returns>
        private HttpHeader ConnectProxy(StreamWriter writer, StreamReader reader, string hostname, int port, string authenticationToken = null)
        {
            // Writes the head and parses the reply on the same stream, then drains the body so the
            // reader sits at the next response; NTLM's second round depends on that.
            HttpProxyConnect(writer, hostname, port, authenticationToken);
            HttpHeader header = new HttpHeader();
            header.Parse(reader);
            // 排空剩余socket的字节流，即读完
            Skip(reader, header.ContentLength);

            return header;
        }

        /// <summary>
        /// 从input字符串中截取start==>end之间的字符串
        /// </summary>
        /// <param name="input"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private string GetSubValue(string input, string start, string end)
        {
            // Returns the text after the first occurrence of start up to the next end, the rest of
            // the input when end is missing, and empty when start is absent. For 'realm="p",
            // nonce="abc"' with start 'nonce="' and end '"' it gives abc.
            int startpos = input.IndexOf(start);
            if (startpos < 0)
            {
                return string.Empty;
            }
            startpos += start.Length;
            int endpos = input.IndexOf(end, startpos);
            if (endpos < 0)
            {
                return input.Substring(startpos);
            }
            return input.Substring(startpos, endpos - startpos);
        }

        /// <summary>
        /// digest认证方式
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <param name="authHeader"></param>
        private void ConnectDigestProxy(string hostname, int port, AuthenticationHeader authHeader)
        {
            logger.InfoFormat("Trying digest authentication");
            // 原有的socket被使用过，需要重新实例化socket
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);
            // Client is replaced by a socket newly connected to the proxy; after success, this
            // socket carries the tunnel.
            this.Client.Connect(HttpProxyHostname, HttpProxyPort);

            // ownsSocket is false, so disposing the streams at the end of the using block leaves
            // Client open for the caller.
            using (var networkStream = new NetworkStream(this.Client, false))
            using (var writer = new StreamWriter(networkStream, Encoding.ASCII))
            using (var reader = new StreamReader(networkStream, Encoding.ASCII))
            {
                //WWW-Authenticate: Digest realm="testrealm@host.com",
                //qop="auth,auth-int",  --可以没有此项
                //nonce="dcd98b7102dd2f0e8b11d0f600bfb0c093", --服务器生成的唯一字符串，无用户无关
                //opaque="5ccc069c403ebaf9f0171e9517f40e41"   -- 这个相对不敏感信息，且无用户相关，可不用
                //algorithm=MD5   --可以没有此项
                string realm = GetSubValue(authHeader.Token, "realm=\"", "\"");
                string nonce = GetSubValue(authHeader.Token, "nonce=\"", "\"");
                string qop = GetSubValue(authHeader.Token, "qop=\"", "\"");
                // qop is a comma list such as auth,auth-int. If auth is among its entries only
                // auth is used; otherwise the raw value, possibly empty, is kept.
                if (qop.Split(',').Any(q => string.Equals(q.Trim(), "auth", StringComparison.OrdinalIgnoreCase)))
                {
                    qop = "auth";
                }
                // Only a quoted algorithm value is found; an unquoted algorithm=MD5 gives an empty
                // string, which hashes as plain MD5 and is left out of the header.
                string algorithm = GetSubValue(authHeader.Token, "algorithm=\"", "\"");
                // The client nonce enters the hash and is sent as cnonce, so the proxy can repeat
                // the calculation.
                string cnonce = global::MelviNor.Client.NetworkFramework.Authentication.Ntlm.Algorithms.bytesToString(MelviNor.Client.NetworkFramework.Authentication.Ntlm.Algorithms.nonce(16));
                MD5 md5 = MD5.Create();

                string username;
                if (string.IsNullOrEmpty(HttpProxyDomain))
                {
                    username = HttpProxyUsername;
                }
                else
                {
                    username = string.Format("{0}\\{1}", HttpProxyDomain, HttpProxyUsername);
                }
                // digest认证md5计算
                string A1 = string.Format("{0}:{1}:{2}", username, realm, HttpProxyPassword);
                // HA1 is the hex text of MD5(username:realm:password); for user, realm proxy and
                // password pw, the hashed string is user:proxy:pw.
                string HA1 = Algorithms.bytesToString(md5.ComputeHash(Encoding.ASCII.GetBytes(A1)));
                // For md5-sess, HA1 is hashed again over HA1:nonce:cnonce, binding it to this
                // nonce and client nonce.
                if (algorithm.ToLower() == "md5-sess")
                {
                    HA1 = string.Format("{0}:{1}:{2}", HA1, nonce, cnonce);
                    HA1 = Algorithms.bytesToString(md5.ComputeHash(Encoding.ASCII.GetBytes(HA1)));
                }
                StringBuilder A2 = new StringBuilder();
                // A2 is the method and URI, for example CONNECT:example.org:443, and must match
                // the uri field written below.
                A2.Append("CONNECT:").Append(hostname).Append(":").Append(port);
                string HA2 = Algorithms.bytesToString(md5.ComputeHash(Encoding.ASCII.GetBytes(A2.ToString())));

                // The nonce count stays 1 because each attempt sends one request with the nonce it
                // received.
                string nc = "00000001";

                StringBuilder responseValue = new StringBuilder();
                // response = MD5(HA1:nonce:nc:cnonce:qop:HA2) when qop is present, and
                // MD5(HA1:nonce:HA2) otherwise.
                responseValue.Append(HA1).Append(":").Append(nonce).Append(":");
                // 如果有此项，则使用更严密的方式多添加三项，否则前面加pid等不可知项
                if (!string.IsNullOrEmpty(qop))
                {
                    responseValue.Append(nc).Append(":");
                    responseValue.Append(cnonce).Append(":");
                    responseValue.Append(qop).Append(":");
                }
                responseValue.Append(HA2);

                string response = Algorithms.bytesToString(md5.ComputeHash(Encoding.ASCII.GetBytes(responseValue.ToString())));
                // 拼凑请求
                StringBuilder digestHeader = new StringBuilder();
                digestHeader.Append("Digest username=\"").Append(username).Append("\", realm=\"").Append(realm).Append("\", nonce=\"").Append(nonce).Append("\", uri=\"").Append(hostname).Append(":").Append(port).Append("\"");
                if (!string.IsNullOrEmpty(algorithm))
                {
                    // algorithm, qop and nc are written unquoted, as the digest format defines
                    // them as tokens.
                    digestHeader.Append(", algorithm=").Append(algorithm);
                }
                digestHeader.Append(", response=\"").Append(response).Append("\"");
                if (!string.IsNullOrEmpty(qop))
                {
                    digestHeader.Append(", qop=").Append(qop).Append(", nc=").Append(nc).Append(", cnonce=\"").Append(cnonce).Append("\"");
                }

                HttpHeader responseHeader = ConnectProxy(writer, reader, hostname, port, digestHeader.ToString());

                // A 407 after sending credentials carries the proxy's new challenges back to
                // Connect, which keeps it as failure and goes on to the next method.
                if (responseHeader.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    // 如果协商还是失败，抛出
                    logger.InfoFormat("Proxy Authentication Required.");
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }

                if (responseHeader.StatusCode != HttpStatusCode.OK)
                {
                    // 400 --不合法、 401 --需要认证 502 --错误网关
                    logger.InfoFormat("Proxy connection error. Status code is {0}", responseHeader.StatusCode);
                    // Any other non-200 status, for example 502, becomes a plain SocketException;
                    // only the log line keeps the code.
                    throw new SocketException();
                }
            }
        }

        /// <summary>
        /// 非认证代理
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        private void ConnectNonAuthenticationProxy(string hostname, int port)
        {
            logger.InfoFormat("Trying non-authentication");
            // 原有的socket被使用过，需要重新实例化socket
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);
            this.Client.Connect(HttpProxyHostname, HttpProxyPort);

            using (var networkStream = new NetworkStream(this.Client, false))
            using (var writer = new StreamWriter(networkStream, Encoding.ASCII))
            using (var reader = new StreamReader(networkStream, Encoding.ASCII))
            {
                // No Proxy-Authorization line is sent; a proxy that wants credentials answers 407,
                // and its challenges start the method loop in Connect.
                HttpHeader responseHeader = ConnectProxy(writer, reader, hostname, port, null);
                if (responseHeader.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    // 如果协商还是失败，抛出
                    logger.InfoFormat("Proxy Authentication Required.");
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }

                if (responseHeader.StatusCode != HttpStatusCode.OK)
                {
                    // 400 --不合法、 401 --需要认证 502 --错误网关
                    logger.InfoFormat("Proxy connection error. Status code is {0}", responseHeader.StatusCode);
                    throw new SocketException();
                }
            }
        }

        /// <summary>
        /// basic认证方式
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        private void ConnectBasicProxy(string hostname, int port)
        {
            logger.InfoFormat("Trying basic authentication");
            // 原有的socket被使用过，需要重新实例化socket
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);
            this.Client.Connect(HttpProxyHostname, HttpProxyPort);

            using (var networkStream = new NetworkStream(this.Client, false))
            using (var writer = new StreamWriter(networkStream, Encoding.ASCII))
            using (var reader = new StreamReader(networkStream, Encoding.ASCII))
            {
                string username;
                if (string.IsNullOrEmpty(HttpProxyDomain))
                {
                    username = string.Format("{0}:{1}", HttpProxyUsername, HttpProxyPassword);
                }
                else
                {
                    username = string.Format("{0}\\{1}:{2}", HttpProxyDomain, HttpProxyUsername, HttpProxyPassword);
                }

                // ASCII encoding turns any non-ASCII characters in the name or password into '?'
                // before Base64.
                string header = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(username));
                HttpHeader responseHeader = ConnectProxy(writer, reader, hostname, port, header);
                if (responseHeader.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    // 如果协商还是失败，抛出
                    logger.InfoFormat("Proxy Authentication Required.");
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }

                if (responseHeader.StatusCode != HttpStatusCode.OK)
                {
                    // 400 --不合法、 401 --需要认证 502 --错误网关
                    logger.InfoFormat("Proxy connection error. Status code is {0}", responseHeader.StatusCode);
                    throw new SocketException();
                }
            }
        }

        /// <summary>
        /// ntlm认证方式
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        private void ConnectNtlmProxy(string hostname, int port)
        {
            logger.InfoFormat("Trying ntlm authentication");
            // 原有的socket被使用过，需要重新实例化socket
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);
            this.Client.Connect(HttpProxyHostname, HttpProxyPort);

            using (var networkStream = new NetworkStream(this.Client, false))
            using (var writer = new StreamWriter(networkStream, Encoding.ASCII))
            using (var reader = new StreamReader(networkStream, Encoding.ASCII))
            {
                // NTLM authenticates the connection rather than one request, so both rounds below
                // share this socket and session; the authenticator is set for NTLMv2 with the
                // machine name and the configured account.
                var authenticator = new NtlmAuthenticator(
                         NtlmAuthenticator.NtlmVersion.ntlmv2,
                         NtlmAuthenticator.ConnectionType.connectionOriented,
                         Environment.MachineName,
                         HttpProxyDomain,
                         HttpProxyUsername,
                         HttpProxyPassword);
                var session = authenticator.createSession();

                string negotiateHeader = Convert.ToBase64String(session.generateNegotiateMessage(), Base64FormattingOptions.None);
                HttpHeader responseHeader = ConnectProxy(writer, reader, hostname, port, @"NTLM " + negotiateHeader);
                // The proxy must answer the negotiate message with 407; any other status, even
                // 200, is treated as failure with that reply's challenges.
                if (responseHeader.StatusCode!=HttpStatusCode.ProxyAuthenticationRequired )
                {
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }
                // The challenge is the NTLM entry with a non-empty token; a bare NTLM line only
                // offers the scheme.
                var authHeader = responseHeader.AuthenticationHeaders.FirstOrDefault(a => a.Method.ToUpper() == "NTLM" && !string.IsNullOrEmpty(a.Token));
                if (authHeader == null)
                {
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }
                // The challenge must be processed before the authenticate message is generated,
                // because that third message answers the second.
                session.processChallengeMessage(Convert.FromBase64String(authHeader.Token));
                string autherticateHeader = Convert.ToBase64String(session.generateAuthenticateMessage(), Base64FormattingOptions.None);

                // Round two reuses the writer and reader; the first reply's body was already
                // drained, so parsing starts at this reply's status line.
                responseHeader = ConnectProxy(writer, reader, hostname, port, @"NTLM " + autherticateHeader);
                
                if (responseHeader.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    // 如果协商还是失败，抛出
                    logger.InfoFormat("Proxy Authentication Required.");
                    throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                }

                if (responseHeader.StatusCode != HttpStatusCode.OK)
                {
                    // 400 --不合法、 401 --需要认证 502 --错误网关
                    logger.InfoFormat("Proxy connection error. Status code is {0}", responseHeader.StatusCode);
                    throw new SocketException();
                }
            }
        }

        /// <summary>
        /// 使用Negotiate 认证方式
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        private void ConnectNegotiateProxy(string hostname, int port)
        {
            logger.InfoFormat("Trying negotiate authentication");
            // 原有的socket被使用过，需要重新实例化socket
            this.Client = new Socket(SocketType.Stream, ProtocolType.Tcp);
            this.Client.Connect(HttpProxyHostname, HttpProxyPort);

            using (var networkStream = new NetworkStream(this.Client, false))
            using (var writer = new StreamWriter(networkStream, Encoding.ASCII))
            using (var reader = new StreamReader(networkStream, Encoding.ASCII))
            {
                try {

                    //这里其实可以直接把SPN写死。HTTP/XXX代理服务器域名
                    //微软默认的SPN构造方式  HTTP/主机名.域名，其中主机名.域名就是 IIS配置用的域名
                    //如果设置了customTargetNameDictionary。就可以自定义了
                    //客户端登录的账户即是 ProxyCredentials。
                    System.Collections.Specialized.StringDictionary dic = System.Net.AuthenticationManager.CustomTargetNameDictionary;
                    // The SPN defaults to HTTP/ plus the proxy host. If the process-wide
                    // CustomTargetNameDictionary has any entry, the first enumerated value
                    // replaces it, whatever its key.
                    string SPN = "HTTP/" + HttpProxyHostname;
                    foreach (System.Collections.DictionaryEntry de in dic)
                    {
                        SPN = de.Value as string;
                        break;
                    }


                    // Requests a Kerberos ticket for that SPN as ProxyCredentials at impersonation
                    // level, waiting up to one minute in GetToken.
                    KerberosSecurityTokenProvider provider = new KerberosSecurityTokenProvider(
                        SPN,//注意这里是server名称               
                        System.Security.Principal.TokenImpersonationLevel.Impersonation,
                        ProxyCredentials);
                    KerberosRequestorSecurityToken requester = provider.GetToken(TimeSpan.FromMinutes(1)) as KerberosRequestorSecurityToken;

                    //对获得的token进行base64编码，发送给代理认证
                    var ticket = Convert.ToBase64String(requester.GetRequest());


                    // Only one round is sent; if the proxy wants another leg it answers 407 and
                    // this method fails.
                    HttpHeader responseHeader = ConnectProxy(writer, reader, hostname, port, @"Negotiate " + ticket);
                    if (responseHeader.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    {
                        // 如果协商还是失败，抛出
                        logger.InfoFormat("Proxy Authentication Required.");
                        // With ProxyCredentials null, a later Negotiate challenge in Connect
                        // rethrows at once instead of requesting another ticket.
                        ProxyCredentials = null; // 之后就不再循环了，所以做标记
                        throw new AuthenticationException(responseHeader.AuthenticationHeaders);
                    }

                    if (responseHeader.StatusCode != HttpStatusCode.OK)
                    {
                        // 400 --不合法、 401 --需要认证 502 --错误网关
                        logger.InfoFormat("Proxy connection error. Status code is {0}", responseHeader.StatusCode);
                        throw new SocketException();
                    }
                    logger.InfoFormat("Negotiate Authentication Successful");
                }
                catch (Exception e)
                {
                    // Every failure here, whether a 407, another status or a Kerberos error, is
                    // logged and passed on to the caller.
                    logger.InfoFormat("Failed to use Negotiate Authentication");
                    throw e;
                }
            }
        }

        /// <summary>
        /// 实现部分接口
        /// 目前仅仅是.NET3.5实现的时候也没有实现
        /// .NET项目构建时需要重载EndConnect
        /// </summary>
        /// <param name="asyncResult"></param>
        public void EndConnect(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// 获取socket的流
        /// </summary>
        /// <returns></returns>
        public NetworkStream GetStream()
        {
            // NetworkStream(Socket) does not own the socket, so disposing the stream leaves Client
            // open; Close or Dispose of this class closes it.
            return new NetworkStream(this.Client);
        }

        /// <summary>
        /// 当前是否为Negotiate认证
        /// </summary>
        /// <returns></returns>
        public bool IsNegotiateAuthenticationHeader()
        {
            // Reads the static header, so the answer reflects the latest attempt by any instance,
            // not only this one.
            if (lastAuthenticationHeader == null)
                return false;
            return lastAuthenticationHeader.Method.ToUpper() == AuthenticationHeaderMethods.NEGOTIATE.ToString();
        }

        /// <summary>
        /// 关闭socket
        /// </summary>
        public void Close()
        {
            this.Client.Close();
        }

        /// <summary>
        /// 先关闭，然后释放对象
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
