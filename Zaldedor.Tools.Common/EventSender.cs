/*
 * Delegate types for parameterless and string-carrying events, plus a base class whose FireEvent
 * invokes a parameterless delegate only when it is non-null.
 */
namespace Zaldedor.Tools.Common
{
    public delegate void EventDelegate();

    public delegate void StringEventDelegate(string value);

    public delegate void StringStringEventDelegate(string value1, string value2);

    public class EventSender
    {
        protected void FireEvent(EventDelegate e)
        {
            if (e != null)
            {
                e();
            }
        }
    }
}
