/*
 * Stand-in for the Blend SDK's System.Windows.Interactivity behaviors: a behavior is attached to one
 * element through the Interaction.Behaviors attached collection and gets OnAttached/OnDetaching calls.
 * Behaviors and triggers are Freezables held in a property of the element, so bindings inside them
 * find the element's DataContext.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Something that is attached to one element at a time.
    /// </summary>
    public abstract class AttachableBase : Freezable
    {
        protected DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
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
    /// A behavior of any element.
    /// </summary>
    public abstract class Behavior : AttachableBase
    {
    }

    /// <summary>
    /// A behavior of an element of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>
    /// Items attached to the owner element: each one added is attached, each one removed detached.
    /// </summary>
    public class AttachableCollection<T> : FreezableCollection<T> where T : AttachableBase
    {
        DependencyObject owner;

        public AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject element)
        {
            owner = element;
            foreach (T item in this)
            {
                item.Attach(owner);
            }
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (owner == null)
            {
                return;
            }
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach();
                }
            }
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Attach(owner);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public class BehaviorCollection : AttachableCollection<Behavior>
    {
    }

    public class TriggerCollection : AttachableCollection<TriggerBase>
    {
    }

    /// <summary>
    /// The attached collections, created on first read (XAML adds to what GetBehaviors/GetTriggers return).
    /// </summary>
    public static class Interaction
    {
        static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors",
            typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached("ShadowTriggers",
            typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }
    }
}
