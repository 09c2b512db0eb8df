/*
 * Bit flags for use targets; Default equals Itself, and WithMembers combines both bits into 3.
 */
using System;

namespace MelviNor.Client.UIFramework.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
