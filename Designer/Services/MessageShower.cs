/*
 * Shows modal message dialogs owned by the application's main window and returns the user's
 * choice. The two-button overload turns the dialog result into a bool. The three-button overload
 * reads the choice back from the view model it set as the DataContext.
 */
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Services.Interfaces;
using Designer.ViewModel;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.Services
{
    class MessageShower : IMessageShower
    {
        public bool ShowMessage(IUnityReplacement container, string message, bool showCancelButton)
        {
            // The window from the container is cast to a WPF Window so the main window can own it,
            // which keeps the dialog in front of it.
            IModalWindow messageWindow = container.MessageWindow;
            ((System.Windows.Window)messageWindow).Owner = System.Windows.Application.Current.MainWindow;
            messageWindow.DataContext = new MessageBoxViewModel
                                     {
                                         Text = message,
                                         OKCancel = showCancelButton
                                     };

            var accept = messageWindow.ShowDialog();
            // ShowDialog returns a nullable bool, so both null and false give false.
            if (accept.HasValue && accept.Value)
            {
                return true;
            }
            return false;
        }
        public DialogAction ShowMessage(IUnityReplacement container, string message, bool showCancelButton, 
            string thirdButtonContent, string submitButtonContent, string cancelButtonContent)
        {
            IModalWindow messageWindow = container.MessageWindow;
            ((System.Windows.Window)messageWindow).Owner = System.Windows.Application.Current.MainWindow;
            // Setting DialogAction to Cancel first means Cancel is returned unless it is changed
            // while the dialog is open.
            messageWindow.DataContext = new MessageBoxViewModel
                                     {
                                         Text = message,
                                         OKCancel = showCancelButton,
                                         ShowThirdButton = true,
                                         ThirdButtonContent = thirdButtonContent,
                                         SubmitButtonContent = submitButtonContent,
                                         CancelButtonContent = cancelButtonContent,
                                         DialogAction = DialogAction.Cancel
                                     };

            // The dialog's return value is not used here; the choice comes from the view model
            // instead.
            messageWindow.ShowDialog();

            return (messageWindow.DataContext as MessageBoxViewModel).DialogAction;
        }
    }
}
