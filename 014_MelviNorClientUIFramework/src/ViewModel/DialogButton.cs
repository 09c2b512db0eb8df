/*
 * Bit flags where combinations OR single buttons, e.g. YesNoCancel = 2|4|8 = 14.
 */
using System;

namespace MelviNor.Client.UIFramework.ViewModel
{
    [Flags]
    public enum DialogButton
    {
        None = 0,
        OK = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        OKCancel = Cancel | OK, // 0x00000009
        YesNo = No | Yes, // 0x00000006
        YesNoCancel = Cancel | YesNo, // 0x0000000E
    }
}
