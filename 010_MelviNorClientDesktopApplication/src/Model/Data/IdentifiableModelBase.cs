using System.Collections.Generic;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A bindable model that is known by an identifier. Two instances are the same item when
    /// their identifiers are equal, whatever their other values are.
    /// </summary>
    public abstract class IdentifiableModelBase<T> : ModelBase
    {
        public abstract T Identifier { get; }

        public bool IsIdentical(IdentifiableModelBase<T> other)
        {
            return other != null && EqualityComparer<T>.Default.Equals(Identifier, other.Identifier);
        }
    }
}
