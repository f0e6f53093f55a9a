// Stand-in for Prism's event aggregation core (Microsoft.Practices.Composite.Events): one event object per type, subscriptions, tokens.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>Identifies one subscription, so that it can be removed or looked up later.</summary>
    public partial class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token == other._token;
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }
    }

    /// <summary>One subscriber of an event: gives the code that runs it, or null once its subscriber is gone.</summary>
    public partial interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }

        Action<object[]> GetExecutionStrategy();
    }

    /// <summary>Holds a delegate either strongly or through a weak reference to its target.</summary>
    public partial interface IDelegateReference
    {
        Delegate Target { get; }
    }

    /// <summary>
    /// Keeps a delegate. With keepReferenceAlive false only a weak reference to the delegate's target is kept, so the
    /// subscriber can be collected; Target is then null.
    /// </summary>
    public partial class DelegateReference : IDelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null) throw new ArgumentNullException("delegate");
            // A static method has no target to lose, so it is always kept.
            if (keepReferenceAlive || @delegate.Target == null || @delegate.GetInvocationList().Length > 1)
            {
                _delegate = @delegate;
            }
            else
            {
                _weakTarget = new WeakReference(@delegate.Target);
                _method = @delegate.Method;
                _delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null) return _delegate;
                object target = _weakTarget.Target;
                if (target == null) return null;
                return Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }

    /// <summary>Base of every event: keeps the subscriptions and runs them on publish.</summary>
    public abstract partial class EventBase
    {
        private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

        protected EventBase()
        {
            UIDispatcher = Microsoft.Practices.Composite.Presentation.Events.UIThreadDispatch.Capture();
        }

        /// <summary>The WPF dispatcher (as object) that UI-thread subscriptions post to; null runs them synchronously.</summary>
        internal object UIDispatcher { get; set; }

        protected ICollection<IEventSubscription> Subscriptions
        {
            get { return _subscriptions; }
        }

        protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            if (eventSubscription == null) throw new ArgumentNullException("eventSubscription");
            eventSubscription.SubscriptionToken = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(eventSubscription);
            }
            return eventSubscription.SubscriptionToken;
        }

        protected virtual void InternalPublish(params object[] arguments)
        {
            foreach (Action<object[]> strategy in PruneAndReturnStrategies())
            {
                strategy(arguments);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                IEventSubscription subscription = _subscriptions.Find(s => s.SubscriptionToken.Equals(token));
                if (subscription != null) _subscriptions.Remove(subscription);
            }
        }

        /// <summary>Drops the subscriptions whose subscriber was collected and returns the strategies of the others.</summary>
        private List<Action<object[]>> PruneAndReturnStrategies()
        {
            List<Action<object[]>> strategies = new List<Action<object[]>>();
            lock (_subscriptions)
            {
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<object[]> strategy = _subscriptions[i].GetExecutionStrategy();
                    if (strategy == null)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        strategies.Insert(0, strategy);
                    }
                }
            }
            return strategies;
        }
    }

    /// <summary>Hands out the single instance of each event type.</summary>
    public partial interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase;
    }

    /// <summary>Creates each event type once, on first request, and returns that instance afterwards.</summary>
    public partial class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
        private readonly object _uiDispatcher;

        public EventAggregator()
        {
            _uiDispatcher = Microsoft.Practices.Composite.Presentation.Events.UIThreadDispatch.Capture();
        }

        public TEventType GetEvent<TEventType>() where TEventType : EventBase
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = (EventBase)Activator.CreateInstance(typeof(TEventType), true);
                    if (_uiDispatcher != null) existing.UIDispatcher = _uiDispatcher;
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }
}
