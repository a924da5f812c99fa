// Stand-in for Prism (not served here): one shared instance per event type; subscribers are held weakly, as Prism does by default.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            if (!_events.TryGetValue(typeof(TEvent), out object e))
            {
                e = new TEvent();
                _events[typeof(TEvent)] = e;
            }
            return (TEvent)e;
        }
    }

    public class PubSubEvent<TPayload>
    {
        private class Subscription
        {
            public WeakReference Target;
            public MethodInfo Method;
            public Action<TPayload> Action;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// This returns nothing, unlike Prism, whose Subscribe gives a SubscriptionToken; this stub
        /// has no Unsubscribe.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            _subscriptions.Add(action.Target == null
                ? new Subscription { Action = action }
                : new Subscription { Target = new WeakReference(action.Target), Method = action.Method });
        }

        public void Publish(TPayload payload)
        {
            foreach (Subscription s in _subscriptions.ToArray())
            {
                Action<TPayload> action = s.Action;
                if (action == null)
                {
                    object target = s.Target.Target;
                    if (target == null)
                    {
                        _subscriptions.Remove(s);
                        continue;
                    }
                    action = (Action<TPayload>)s.Method.CreateDelegate(typeof(Action<TPayload>), target);
                }
                action(payload);
            }
        }
    }
}
