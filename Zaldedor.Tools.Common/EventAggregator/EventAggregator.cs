/*
 * Delivers an event object to every registered listener that implements IListener<T> for its type,
 * running each handler through the SynchronizationContext given at construction. Listeners are
 * stored as plain objects in one list guarded by a lock, so one object can listen for several
 * event types. Each object is added at most once. Send blocks until the handler returns, so
 * handlers run one after another in registration order before PublishEvent returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldedor.Tools.Common.Interfaces;
using System.Threading;

namespace Zaldedor.Tools.Common.EventAggregator
{
    class EventAggregator : IEventAggregator
    {
        private SynchronizationContext _context;
        private readonly List<object> _listeners = new List<object>();
        private readonly object _locker = new object();

        public EventAggregator(SynchronizationContext context)
        {
            _context = context;
            // Rejecting a null context here means PublishEvent can always call _context.Send.
            if(_context == null)
                throw new ArgumentNullException("Sync context is null");
        }

        // Must be called from the UI thread
        public void PublishEvent<T>(T subject)
        {
            // A copy taken under the lock is walked, so listeners added or removed while publishing
            // (from another thread or from a handler) do not break the enumeration.
            object[] listeners = null;
            WithinLock(() => listeners = _listeners.ToArray());
            foreach(object listener in listeners)
            {
                // T is the compile-time type of the argument and the interface is invariant. A
                // listener for a base event type therefore gets nothing when a derived event is
                // published as its own type.
                if (listener is IListener<T>)
                {
                    IListener<T> userListener = listener as IListener<T>;

                    _context.Send(o => userListener.HandleEvent(subject), null);
                }
            }
        }

        public void AddListener(object listener)
        {
            WithinLock(() =>
            {
                if (_listeners.Contains(listener))
                    return;

                _listeners.Add(listener);
            });
        }

        public void RemoveListener(object listener)
        {
            WithinLock(() =>
            {
                _listeners.Remove(listener);
            });
        }

        public void RemoveAll()
        {
            WithinLock(() =>
            {
                _listeners.Clear();
            });
        }

        private void WithinLock(Action action)
        {
            lock (_locker)
            {
                action();
            }
        }

        private void SendActionUsingContext(Action action)
        {
            _context.Send(state => action(), null);
        }

    }
}
