/*
 * Shows a view modally with a view model, optionally calling back with it on close.
 */
using System;

namespace Zaldedor.Tools.WPF.MVVM.Services
{
    public interface IModalDialogService
    {
        void ShowDialog<TViewModel>(IModalWindow view, TViewModel viewModel, Action<TViewModel> onDialogClose);

        void ShowDialog<TViewModel>(IModalWindow view, TViewModel viewModel);
    }
}
