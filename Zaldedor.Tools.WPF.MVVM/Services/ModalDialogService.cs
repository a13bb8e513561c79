using System;
using System.Windows;

namespace Zaldedor.Tools.WPF.MVVM.Services
{
    /// <summary>
    /// Shows a dialog modally over the main window with the view model as its DataContext.
    /// </summary>
    public class ModalDialogService : IModalDialogService
    {
        /// <summary>
        /// The callback runs from the window's Closed event, so it has run before ShowDialog
        /// returns.
        /// </summary>
        public void ShowDialog<TViewModel>(IModalWindow view, TViewModel viewModel, Action<TViewModel> onDialogClose)
        {
            view.Closed += (sender, e) => onDialogClose(viewModel);
            ShowDialog(view, viewModel);
        }

        public void ShowDialog<TViewModel>(IModalWindow view, TViewModel viewModel)
        {
            view.DataContext = viewModel;
            ((Window)view).Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }
    }
}
