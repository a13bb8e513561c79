/*
 * Implemented once for each event type a listener receives.
 */
namespace Zaldedor.Tools.Common.Interfaces
{
    public interface IListener<T>
    {
        void HandleEvent(T subject);
    }
}
