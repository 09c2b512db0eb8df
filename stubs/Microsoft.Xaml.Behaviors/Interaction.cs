// Stand-in for Microsoft.Xaml.Behaviors (package not served): the Interaction.Behaviors and
// Interaction.Triggers attached collections, and the event trigger that invokes actions.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// The element's behavior collection, created on first use; a behavior added to it is
        /// attached to the element, a removed one detached.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }
    }

    /// <summary>
    /// What behaviors, triggers and actions share: attach to one element, detach from it.
    /// </summary>
    internal interface IAttachable
    {
        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>
    /// An element's collection of attachable objects: an item added is attached to the element,
    /// an item removed is detached.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T> where T : DependencyObject
    {
        internal AttachableCollection(DependencyObject owner)
        {
            Owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        protected DependencyObject Owner { get; private set; }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (IAttachable item in e.OldItems)
                {
                    item.Detach();
                }
            }

            if (e.NewItems != null)
            {
                foreach (IAttachable item in e.NewItems)
                {
                    item.Attach(Owner);
                }
            }
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        internal BehaviorCollection(DependencyObject owner)
            : base(owner)
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(Owner);
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        internal TriggerCollection(DependencyObject owner)
            : base(owner)
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection(Owner);
        }
    }

    /// <summary>
    /// Holds the actions of a trigger; each action follows the trigger's element.
    /// </summary>
    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    [ContentProperty("Actions")]
    public abstract class TriggerBase : System.Windows.Media.Animation.Animatable, IAttachable
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly("Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new PropertyMetadata(null));

        private readonly TriggerActionCollection actions = new TriggerActionCollection();

        /// <summary>
        /// Held in a dependency property so the actions are in the element's inheritance context:
        /// their bindings find its DataContext.
        /// </summary>
        protected TriggerBase()
        {
            SetValue(ActionsPropertyKey, actions);
        }

        public TriggerActionCollection Actions
        {
            get { return actions; }
        }

        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (TriggerAction action in actions)
            {
                action.Attach(dependencyObject);
            }

            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            foreach (TriggerAction action in actions)
            {
                action.Detach();
            }

            AssociatedObject = null;
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in actions)
            {
                action.CallInvoke(parameter);
            }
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
    /// Invokes its actions, with the event args as parameter, whenever the element raises the
    /// event named by EventName.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (eventInfo == null)
            {
                throw new ArgumentException(string.Format("{0} has no event {1}.", AssociatedObject.GetType().Name, EventName));
            }

            MethodInfo onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, onEvent);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (eventInfo != null)
            {
                eventInfo.RemoveEventHandler(AssociatedObject, handler);
                eventInfo = null;
                handler = null;
            }
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
