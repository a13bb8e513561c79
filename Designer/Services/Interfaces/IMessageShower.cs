/*
 * Internal message contract: it shows text using the container, with an optional Cancel button,
 * and returns a bool.
 */
using Designer.Model.Interfaces;

namespace Designer.Services.Interfaces
{
    interface IMessageShower
    {
        bool ShowMessage(IUnityReplacement container, string message, bool showCancelButton);
    }
}
