/*
 * Reads an HTTP response head from a StreamReader, line by line up to the first blank line, into a
 * header dictionary, the status code, Content-Length, Content-Type and the Proxy-Authenticate
 * challenges. Parse resets everything first, so one instance can read successive responses on the
 * same stream. Each line is split at its first colon-space and offered to every field parser, and
 * each parser acts only on its own key. A malformed status line or length throws
 * ProtocolViolationException.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Reflection;

namespace MelviNor.Client.NetworkFramework.Sockets
{
    /// <summary>
    /// http协议
    /// </summary>
    internal class HttpHeader
    {
        /// <summary>
        /// 记录服务器反馈的200，407等状态码
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// 代理认证要求的认证类型
        /// </summary>
        private List<AuthenticationHeader> authenticationHeaders;
        /// <summary>
        /// Wraps the current list without copying it. Reset swaps in a new list, so a wrapper taken
        /// earlier keeps the older challenges. After the empty constructor, Parse must run first,
        /// because the list is null until then.
        /// </summary>
        public ReadOnlyCollection<AuthenticationHeader> AuthenticationHeaders { get
            {
                return new ReadOnlyCollection<AuthenticationHeader>(authenticationHeaders); }
        }

        /// <summary>
        /// 服务器反馈的HTTP头
        /// </summary>
        public Dictionary<string, string> Headers;

        /// <summary>
        /// response的Content-Length值
        /// </summary>
        public long ContentLength { get; private set; }

        /// <summary>
        /// response的Content-Type值
        /// </summary>
        public string ContentType { get; private set; }

        private readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 空构造
        /// </summary>
        public HttpHeader()
        {
        }
        /// <summary>
        /// 通过StreamReader构造
        /// </summary>
        /// <param name="reader">socket读写</param>
        public HttpHeader(StreamReader reader)
        {
            Parse(reader);
        }

        /// <summary>
        /// 重置所有对象
        /// </summary>
        private void Reset()
        {
            // New collections are created instead of calling Clear, so a Headers dictionary taken
            // from an earlier parse keeps that response's values.
            Headers = new Dictionary<string, string>();
            ContentLength = 0;
            ContentType = null;
            authenticationHeaders = new List<AuthenticationHeader>();
            // HttpStatusCode has no member for 0; it marks a head that had no status line.
            StatusCode = 0;
        }

        /// <summary>
        /// 从StreamReader中解析，得到服务器返回的HTTP协议头
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public void Parse(StreamReader reader)
        {
            Reset();
            string line;
            // ReadLine returns null at end of stream, which also ends the loop, so a connection
            // closed mid-head leaves whatever lines arrived.
            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line.Trim()))
                {
                    break;
                }
                // The status line has no ': ', so 'HTTP/1.1 407 Proxy Authentication Required'
                // becomes the key with an empty value and is stored in Headers like any other
                // field.
                var kv = ParseHeader(line);
                string key = kv.Key;
                // Keys keep their case and assignment overwrites, so of two Proxy-Authenticate
                // lines only the last stays in Headers, while the challenge list keeps both.
                string value = kv.Value;

                // http header
                Headers[key] = value;

                //http status code
                ParseStatusCode(key, value);

                // 认证
                ParseAuthenticationRequired(key, value);

                // 一些http头可能对后续处理产生影响
                ParseContentLength(key, value);
                ParseContentType(key, value);
            }
        }

        /// <summary>
        /// 解析http头部
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private KeyValuePair<string, string> ParseHeader(string line)
        {
            string key;
            string value;
            // Only the first ': ' splits the line, so a value that itself contains ': ' stays
            // whole; a colon with no following space does not split.
            int colonPos = line.IndexOf(": ");
            if (colonPos >= 0)
            {
                key = line.Substring(0, colonPos);
                // The value starts two characters after the colon and runs to the end:
                // 'Content-Length: 0' has colonPos 14, start 16 and length 1, giving '0'.
                value = line.Substring(colonPos + ": ".Length, line.Length - colonPos - ": ".Length);
            }
            else
            {
                key = line;
                value = string.Empty;
            }
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// 从http代理返回的头中读取200，407等状态码
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void ParseStatusCode(string key, string value)
        {
            // The check is case-sensitive and limited to the HTTP/1.0 and HTTP/1.1 prefixes; other
            // lines leave StatusCode alone.
            if (key.StartsWith("HTTP/1.1 ") || key.StartsWith("HTTP/1.0 "))
            {
                // The prefix ends in a space, so Split gives at least two parts, with '407' at
                // index 1; a bare 'HTTP/1.1 ' gives an empty part that TryParse rejects.
                string[] statusCode = key.Split(' ');
                if (statusCode.Length < 2)
                {
                    throw new ProtocolViolationException(string.Format("invalid protocol: {0}", key));
                }
                int code;
                if (int.TryParse(statusCode[1], out code))
                {
                    this.StatusCode = (HttpStatusCode)code;
                    return;
                }
                throw new ProtocolViolationException(string.Format("invalid protocol: {0}", key));
            }
        }

        /// <summary>
        /// 获取Content-Type
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void ParseContentType(string key, string value)
        {
            if (CheckHeader("Content-Type", key))
            {
                ContentType = value;
            }
        }

        /// <summary>
        /// 获取Proxy-Authenticate，代理发过来的要求认证
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void ParseAuthenticationRequired(string key, string value)
        {
            if (CheckHeader("Proxy-Authenticate", key))
            {
                // Proxy-Authenticate: Basic realm="name"
                // Proxy-Authenticate: NTLM
                ParseAuthenticationToken(value);
            }
        }

        /// <summary>
        /// 解析认证返回的认证授权所需的数据
        /// </summary>
        /// <param name="value"></param>
        private void ParseAuthenticationToken(string value)
        {
            string method;
            string authenticationToken;

            // Splits at the first space: 'Basic realm="name"' gives method Basic and token
            // realm="name". A bare 'NTLM' gives an empty token, which TcpClient uses to tell an
            // offer from an NTLM challenge.
            int posSplit = value.IndexOf(" ");
            if (posSplit >= 0)
            {
                method = value.Substring(0, posSplit);
                authenticationToken = value.Substring(posSplit + 1);
            }
            else
            {
                method = value;
                authenticationToken = string.Empty;
            }
            authenticationHeaders.Add(new AuthenticationHeader { Method = method, Token = authenticationToken });
        }

        /// <summary>
        /// 获取Content-Length值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void ParseContentLength(string key, string value)
        {
            if (CheckHeader("Content-Length", key))
            {
                long length;
                // Negative numbers parse too; TcpClient's Skip reads nothing for a length of zero
                // or less.
                if (long.TryParse(value, out length))
                {
                    ContentLength = length;
                    return;
                }
                throw new ProtocolViolationException(string.Format("invalid protocol: {0}", key));
            }
        }

        private bool CheckHeader(string header, string key)
        {
            // Upper-casing both sides makes the match case-insensitive, so content-length matches
            // Content-Length; ToUpper follows the current culture.
            return key.ToUpper() == header.ToUpper();
        }
    }
}
