/*
 * Bit flags with no member equal to 1; All equals 2|4 = 6.
 */
using System;

namespace MelviNor.Client.UIFramework.View.Controls
{
    [Flags]
    public enum NumericInput
    {
        Numbers = 2,
        Decimal = 4,
        All = Decimal | Numbers, // 0x00000006
    }
}
