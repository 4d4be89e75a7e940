// Stand-in for the Prism.Events library (no registry here serves it): an event aggregator with one event
// object per type, written from this project's calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Prism.Events
{
    /// <summary>
    /// UIThread handlers are sent synchronously to the context captured when the aggregator was made, or
    /// run at once where there was none.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// Prism also has PublisherThread and BackgroundThread, posts UIThread handlers
        /// asynchronously, and throws on a UIThread subscription when no context was captured.
        /// </summary>
        UIThread
    }

    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            if (!_events.TryGetValue(typeof(TEvent), out var pubSubEvent))
                _events[typeof(TEvent)] = pubSubEvent = new TEvent { UIContext = _uiContext };

            return (TEvent)pubSubEvent;
        }
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        internal SynchronizationContext UIContext { get; set; }

        protected void Subscribe(Delegate action, bool keepSubscriberReferenceAlive) =>
            _subscriptions.Add(new Subscription(action, keepSubscriberReferenceAlive));

        protected void Publish(params object[] arguments)
        {
            foreach (var subscription in _subscriptions.ToList())
            {
                var action = subscription.GetAction();
                if (action == null)
                    _subscriptions.Remove(subscription);
                else if (UIContext == null)
                    Invoke(action, arguments);
                else
                    UIContext.Send(_ => Invoke(action, arguments), null);
            }
        }

        private static void Invoke(Delegate action, object[] arguments)
        {
            try
            {
                action.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Holds the handler, or only a weak reference to its target when the subscriber is not kept alive.
        /// </summary>
        private class Subscription
        {
            private readonly Delegate _action;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public Subscription(Delegate action, bool keepSubscriberReferenceAlive)
            {
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    _action = action;
                    return;
                }

                _target = new WeakReference(action.Target);
                _method = action.Method;
                _delegateType = action.GetType();
            }

            public Delegate GetAction()
            {
                if (_action != null)
                    return _action;

                var target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// The thread option is ignored and the handler is held strongly, which is also the default
        /// in the generic Subscribe; Prism's two-argument Subscribe keeps only a weak reference.
        /// </summary>
        public void Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, true);

        public void Publish() => base.Publish();
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive = true) =>
            Subscribe((Delegate)action, keepSubscriberReferenceAlive);

        public void Publish(TPayload payload) => base.Publish(payload);
    }
}
