/*
 * Contract for publishing typed events to listeners added and removed at run time.
 */
namespace Zaldedor.Tools.Common.Interfaces
{
    public interface IEventAggregator
    {
        void PublishEvent<T>(T subject);
        void AddListener(object listener);
        void RemoveListener(object listener);
        void RemoveAll();
    }
}
