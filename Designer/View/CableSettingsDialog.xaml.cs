/*
 * Code-behind for a modal cable settings window. OK and Cancel set DialogResult, which closes the
 * window when it was opened with ShowDialog. Each text change re-checks whether OK is enabled, and
 * the window widens on load to fit larger fonts. The IModalWindow members forward to the matching
 * Window members so a dialog service can drive it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    public partial class CableSettingsDialog : Window, IModalWindow
    {
        public CableSettingsDialog()
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Widens by 17 per point above 10: FontSize 12 gives 2 × 17 = 34 more, 11 gives 17 and
            // 10 gives none. The int cast truncates, so 11.5 still gives 17, and sizes below 10
            // narrow the window.
            double fontMultiplier = this.FontSize - 11 + 1;
            int increment = (int)fontMultiplier * 17;
            this.Width += increment;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // OK stays disabled while the edited box's binding reports a validation error. The
            // sender must be a TextBox, or the cast throws.
            if (Validation.GetHasError(((TextBox)sender)))
            {
                e.Handled = true;
                ok_button.IsEnabled = false;
                
            }
            else
            {
                ok_button.IsEnabled = true;
            }
        }

        #region IModalWindow Members

        bool? IModalWindow.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
            set
            {
                base.DialogResult = value;
            }
        }

        event EventHandler IModalWindow.Closed
        {
            add
            {
                this.Closed += value;
            }

            remove
            {
                this.Closed -= value;
            }
        }

        void IModalWindow.Show()
        {
            this.Show();
        }

        bool? IModalWindow.ShowDialog()
        {
            return this.ShowDialog();
        }

        object IModalWindow.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        void IModalWindow.Close()
        {
            this.Close();
        }

        #endregion
    }
}
