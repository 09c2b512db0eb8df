namespace MelviNor.Client.UIFramework
{
    /// <summary>
    /// A model with an identity of type T, the key lists and comparers use to tell items apart.
    /// </summary>
    public abstract class IdentifiableModelBase<T> : ModelBase
    {
        public abstract T Identifier { get; }
    }
}
