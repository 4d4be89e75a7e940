// Stand-in for the System.Windows.Interactivity library (no registry here serves it): a behavior base and
// the attached Interaction.Behaviors collection that markup uses to attach behaviors to an element.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A Freezable, so that a behavior held in the element's collection inherits its DataContext for bindings.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        protected DependencyObject AssociatedElement { get; private set; }

        internal void Attach(DependencyObject element)
        {
            AssociatedElement = element;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedElement = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedElement;
    }

    public class BehaviorCollection : FreezableCollection<Behavior>
    {
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>
        /// Made on first read; a behavior added to it is attached to the element, a removed one detached.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            if (element.GetValue(BehaviorsProperty) is BehaviorCollection behaviors)
                return behaviors;

            behaviors = new BehaviorCollection();
            ((INotifyCollectionChanged)behaviors).CollectionChanged += (sender, e) =>
            {
                foreach (Behavior behavior in e.OldItems ?? new Behavior[0])
                    behavior.Detach();
                foreach (Behavior behavior in e.NewItems ?? new Behavior[0])
                    behavior.Attach(element);
            };
            element.SetValue(BehaviorsProperty, behaviors);
            return behaviors;
        }
    }
}
