using System;

namespace Zaldedor.Tools.WPF.MVVM.Services
{
    /// <summary>
    /// The members of a dialog window that a dialog service uses; Window's own members match them.
    /// </summary>
    public interface IModalWindow
    {
        bool? DialogResult { get; set; }

        event EventHandler Closed;

        void Show();

        bool? ShowDialog();

        object DataContext { get; set; }

        void Close();
    }
}
