// Stand-in for Microsoft.Xaml.Behaviors (package not served): a behavior attaches to one element
// and hooks it in OnAttached, unhooks it in OnDetaching.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Animatable, IAttachable
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        /// <summary>
        /// A behavior serves one element at a time; attaching it to a second one throws.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (!AttachGuard.CanAttach(this, associatedType, associatedObject, dependencyObject))
            {
                return;
            }

            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// The rule behaviors and actions share: one element at a time, of the type they are made for.
    /// </summary>
    internal static class AttachGuard
    {
        /// <summary>
        /// False when the object is attached to this element already (nothing to do).
        /// </summary>
        internal static bool CanAttach(object attachable, Type associatedType, DependencyObject current, DependencyObject target)
        {
            if (target == current)
            {
                return false;
            }

            if (current != null)
            {
                throw new InvalidOperationException(attachable.GetType().Name + " is already attached to another element.");
            }

            if (target != null && !associatedType.IsInstanceOfType(target))
            {
                throw new InvalidOperationException(string.Format("{0} cannot be attached to {1}.", attachable.GetType().Name, target.GetType().Name));
            }

            return true;
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
