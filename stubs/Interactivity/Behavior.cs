/*
 * Stand-in for the Blend SDK's System.Windows.Interactivity behaviors: a behavior is attached to one
 * element through the Interaction.Behaviors attached collection and gets OnAttached/OnDetaching calls.
 * Behaviors are Freezables held in a property of the element, so bindings inside them find the
 * element's DataContext.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A behavior of any element, attached to one element at a time.
    /// </summary>
    public abstract class Behavior : Freezable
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
    /// A behavior of an element of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>
    /// The behaviors of one element: each one added is attached to it, each one removed detached.
    /// </summary>
    public class BehaviorCollection : FreezableCollection<Behavior>
    {
        DependencyObject owner;

        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject element)
        {
            owner = element;
            foreach (Behavior behavior in this)
            {
                behavior.Attach(owner);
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
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }
            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(owner);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// The attached behavior collection, created on first read (XAML adds to what GetBehaviors returns).
    /// </summary>
    public static class Interaction
    {
        static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors",
            typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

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
    }
}
