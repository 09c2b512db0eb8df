namespace MelviNor.Client.NetworkFramework.Sockets
{
    /// <summary>
    /// Proxy authentication schemes named by their upper-case header form.
    /// </summary>
    public enum AuthenticationHeaderMethods
    {
        NEGOTIATE
    }
}
