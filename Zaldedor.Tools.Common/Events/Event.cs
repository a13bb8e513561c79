/*
 * Empty abstract base type that event classes can derive from.
 */
namespace Zaldedor.Tools.Common.Events
{
    public abstract class Event
    {
    }
}
