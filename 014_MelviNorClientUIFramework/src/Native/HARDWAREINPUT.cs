namespace MelviNor.Client.UIFramework.Native
{
    /// <summary>
    /// Win32 HARDWAREINPUT, the hardware member of the SendInput union.
    /// </summary>
    public struct HARDWAREINPUT
    {
        public uint Msg;
        public ushort ParamL;
        public ushort ParamH;
    }
}
