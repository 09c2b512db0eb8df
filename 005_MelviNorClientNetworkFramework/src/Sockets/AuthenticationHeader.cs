/*
 * One proxy challenge: the scheme word before the first space, with everything after it as the
 * token.
 */
namespace MelviNor.Client.NetworkFramework.Sockets
{
    public class AuthenticationHeader
    {
        /// <summary>
        /// 认证类型
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// opaque字符串，转换为适用于认证的数据形式
        /// </summary>
        public string Token { get; set; }
    }
}
