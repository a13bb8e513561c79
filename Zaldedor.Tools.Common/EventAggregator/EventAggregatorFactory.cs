/*
 * Keeps one shared aggregator. The first CreateEventAggregator call builds it with its context,
 * and later calls return it and ignore their context. GetEventAggregator returns null until that
 * first call.
 */
using Zaldedor.Tools.Common.Interfaces;
using System.Threading;

namespace Zaldedor.Tools.Common.EventAggregator
{
    public class EventAggregatorFactory
    {
        private static IEventAggregator _eventAggregator;

        public static IEventAggregator CreateEventAggregator(SynchronizationContext context)
        {
            if(_eventAggregator == null)
                _eventAggregator = new EventAggregator(context);

            return _eventAggregator;
        }

        public static IEventAggregator GetEventAggregator()
        {
            return _eventAggregator;
        }
    }
} 
