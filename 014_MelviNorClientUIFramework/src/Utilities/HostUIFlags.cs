/*
 * Bit flags for host UI behaviour, one power of two per member from 0x1 up to 0x40000000, meant to
 * be combined with bitwise OR.
 */
using System;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// With Flags, ToString lists every set member name, for example "DIALOG, NO3DBORDER" for 5.
    /// </summary>
    [Flags]
    public enum HostUIFlags
    {
        DIALOG = 1,
        DISABLE_HELP_MENU = 2,
        NO3DBORDER = 4,
        SCROLL_NO = 8,
        DISABLE_SCRIPT_INACTIVE = 16, // 0x00000010
        OPENNEWWIN = 32, // 0x00000020
        DISABLE_OFFSCREEN = 64, // 0x00000040
        FLAT_SCROLLBAR = 128, // 0x00000080
        DIV_BLOCKDEFAULT = 256, // 0x00000100
        ACTIVATE_CLIENTHIT_ONLY = 512, // 0x00000200
        OVERRIDEBEHAVIORFACTORY = 1024, // 0x00000400
        CODEPAGELINKEDFONTS = 2048, // 0x00000800
        /// <summary>
        /// The disable and enable UTF-8 flags are separate bits, so the type itself does not stop
        /// both being set.
        /// </summary>
        URL_ENCODING_DISABLE_UTF8 = 4096, // 0x00001000
        URL_ENCODING_ENABLE_UTF8 = 8192, // 0x00002000
        ENABLE_FORMS_AUTOCOMPLETE = 16384, // 0x00004000
        /// <summary>
        /// No member holds 0x8000, so a value with only that bit prints as the number 32768.
        /// </summary>
        ENABLE_INPLACE_NAVIGATION = 65536, // 0x00010000
        IME_ENABLE_RECONVERSION = 131072, // 0x00020000
        THEME = 262144, // 0x00040000
        NOTHEME = 524288, // 0x00080000
        NOPICS = 1048576, // 0x00100000
        NO3DOUTERBORDER = 2097152, // 0x00200000
        DISABLE_EDIT_NS_FIXUP = 4194304, // 0x00400000
        LOCAL_MACHINE_ACCESS_CHECK = 8388608, // 0x00800000
        DISABLE_UNTRUSTEDPROTOCOL = 16777216, // 0x01000000
        HOST_NAVIGATES = 33554432, // 0x02000000
        ENABLE_REDIRECT_NOTIFICATION = 67108864, // 0x04000000
        USE_WINDOWLESS_SELECTCONTROL = 134217728, // 0x08000000
        USE_WINDOWED_SELECTCONTROL = 268435456, // 0x10000000
        ENABLE_ACTIVEX_INACTIVATE_MODE = 536870912, // 0x20000000
        DPI_AWARE = 1073741824, // 0x40000000
    }
}
