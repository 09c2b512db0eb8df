/*
 * Exception that a proxy connect throws on a 407 reply. It carries every Proxy-Authenticate
 * challenge as a read-only list, so the caller can pick a method and retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelviNor.Client.NetworkFramework.Sockets
{
    public class AuthenticationException:Exception
    {
        /// <summary>
        /// AuthenticationException包含AuthenticationHeader
        /// </summary>
        public ReadOnlyCollection<AuthenticationHeader> AuthenticationHeaders { get; private set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="authenticationHeaders"></param>
        public AuthenticationException(IEnumerable<AuthenticationHeader> authenticationHeaders)
        {
            // ToList takes a snapshot of the sequence once; a null argument throws here.
            this.AuthenticationHeaders = new ReadOnlyCollection<AuthenticationHeader>(authenticationHeaders.ToList());
        }
    }
}
