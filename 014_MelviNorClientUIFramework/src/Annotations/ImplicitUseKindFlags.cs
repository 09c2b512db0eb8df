/*
 * Bit flags for kinds of implicit use; Default combines Access, Assign and
 * InstantiatedWithFixedConstructorSignature, giving the value 7.
 */
using System;

namespace MelviNor.Client.UIFramework.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
