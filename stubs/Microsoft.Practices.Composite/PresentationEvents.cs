// Stand-in for Prism's WPF events (Microsoft.Practices.Composite.Presentation.Events): typed events with thread options and filters.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>Where a subscriber is called.</summary>
    public enum ThreadOption
    {
        /// <summary>On the thread that publishes.</summary>
        PublisherThread,
        /// <summary>On the WPF dispatcher thread (synchronously when there is none).</summary>
        UIThread,
        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }

    /// <summary>An event with a payload of type TPayload; subscribers get every published payload that passes their filter.</summary>
    public partial class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null) throw new ArgumentNullException("action");
            IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
            IDelegateReference filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            return InternalSubscribe(new EventSubscription<TPayload>(actionReference, filterReference, threadOption, UIDispatcher));
        }

        public virtual void Publish(TPayload payload)
        {
            InternalPublish(payload);
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (Subscriptions)
            {
                IEventSubscription found = FindSubscription(subscriber);
                if (found != null) Subscriptions.Remove(found);
            }
        }

        private IEventSubscription FindSubscription(Action<TPayload> subscriber)
        {
            foreach (IEventSubscription subscription in Subscriptions)
            {
                EventSubscription<TPayload> typed = subscription as EventSubscription<TPayload>;
                if (typed != null && Equals(typed.Action, subscriber)) return subscription;
            }
            return null;
        }
    }

    /// <summary>A subscription of a typed event: filter, then call the action on the chosen thread.</summary>
    internal sealed partial class EventSubscription<TPayload> : IEventSubscription
    {
        private readonly IDelegateReference _actionReference;
        private readonly IDelegateReference _filterReference;
        private readonly ThreadOption _threadOption;
        private readonly object _uiDispatcher;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, ThreadOption threadOption, object uiDispatcher)
        {
            _actionReference = actionReference;
            _filterReference = filterReference;
            _threadOption = threadOption;
            _uiDispatcher = uiDispatcher;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public Action<TPayload> Action
        {
            get { return (Action<TPayload>)_actionReference.Target; }
        }

        public Action<object[]> GetExecutionStrategy()
        {
            Action<TPayload> action = Action;
            if (action == null) return null;
            Predicate<TPayload> filter = null;
            if (_filterReference != null)
            {
                filter = (Predicate<TPayload>)_filterReference.Target;
                if (filter == null) return null;
            }
            return arguments =>
            {
                TPayload payload = arguments != null && arguments.Length > 0 && arguments[0] != null ? (TPayload)arguments[0] : default(TPayload);
                if (filter != null && !filter(payload)) return;
                Invoke(action, payload);
            };
        }

        private void Invoke(Action<TPayload> action, TPayload payload)
        {
            switch (_threadOption)
            {
                case ThreadOption.UIThread:
                    if (!UIThreadDispatch.TryPost(_uiDispatcher, () => action(payload)))
                    {
                        action(payload);
                    }
                    break;
                case ThreadOption.BackgroundThread:
                    // Prism runs background subscribers through a BackgroundWorker, which catches
                    // any exception the subscriber throws. This stub queues the call straight to
                    // the thread pool instead, so a subscriber's exception is not caught there.
                    ThreadPool.QueueUserWorkItem(_ => action(payload));
                    break;
                default:
                    action(payload);
                    break;
            }
        }
    }

    /// <summary>
    /// The only place that names WPF's Dispatcher. Its callers name no WPF type, so events work (synchronously) where WPF
    /// cannot be loaded.
    /// </summary>
    internal static partial class UIThreadDispatch
    {
        /// <summary>The running application's dispatcher, else the current thread's; null when there is none.</summary>
        public static object Capture()
        {
            try
            {
                return CaptureCore();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Posts the action to the dispatcher; false when there is no usable dispatcher.</summary>
        public static bool TryPost(object dispatcher, Action action)
        {
            if (dispatcher == null) return false;
            try
            {
                return PostCore(dispatcher, action);
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CaptureCore()
        {
            System.Windows.Application application = System.Windows.Application.Current;
            if (application != null) return application.Dispatcher;
            return System.Windows.Threading.Dispatcher.FromThread(Thread.CurrentThread);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool PostCore(object dispatcher, Action action)
        {
            System.Windows.Threading.Dispatcher wpfDispatcher = (System.Windows.Threading.Dispatcher)dispatcher;
            if (wpfDispatcher.HasShutdownStarted) return false;
            wpfDispatcher.BeginInvoke(action);
            return true;
        }
    }
}
