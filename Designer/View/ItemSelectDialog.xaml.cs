/*
 * A modal dialog around a data grid that will not confirm while any validation error is recorded.
 * The grid's error events add errors to and remove them from one shared collection. The OK button
 * is enabled only while that collection is empty, and a cell edit cannot end while it holds
 * anything. The dialog also focuses the grid on load, closes through DialogResult, can be dragged,
 * and exposes itself through IModalWindow.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for ItemSelectDialog.xaml
    /// </summary>
    public partial class ItemSelectDialog : Window, Zaldedor.Tools.WPF.MVVM.Services.IModalWindow
    {
        private ObservableCollection<ValidationError> _validationErrors = new ObservableCollection<ValidationError>();

        public ItemSelectDialog()
        {
            InitializeComponent();
            _validationErrors = new ObservableCollection<ValidationError>();
            this.Loaded += new RoutedEventHandler(ItemSelectDialog_Loaded);
        }

        /// <summary>
        /// Focusing in Loaded, once the visual tree exists, sends keyboard input straight to the
        /// grid when the dialog opens.
        /// </summary>
        void ItemSelectDialog_Loaded(object sender, RoutedEventArgs e)
        {
            theGrid.Focus();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        public ObservableCollection<ValidationError> ValidationErrors
        {
            get
            {
                return _validationErrors;
            }
            private set { _validationErrors = value; }
        }

        /// <summary>
        /// An Added action records the error, and any other action removes that same error
        /// instance.
        /// </summary>
        private void theGrid_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                ValidationErrors.Add(e.Error);
            }
            else
            {
                ValidationErrors.Remove(e.Error);
            }

            // Example: two failing cells give a count of 2 and a disabled OK button. Once both are
            // corrected the count returns to 0 and OK is enabled again.
            this.ok_button.IsEnabled = this.ValidationErrors.Count == 0;
        }

        private void theGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelling keeps the cell in edit mode, so the user cannot leave it while any
            // recorded error remains.
            if (ValidationErrors.Count != 0)
            {
                e.Cancel = true;
            }
        }

        #region IModalWindow
        /// <summary>
        /// These members forward to the Window's own, so a dialog service can drive this window
        /// entirely through the interface.
        /// </summary>
        bool? Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.DialogResult
        {
            get
            {
                return this.DialogResult;
            }
            set
            {
                this.DialogResult = value;
            }
        }

        event EventHandler Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.Closed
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

        void Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.Show()
        {
            Show();
        }

        /// <summary>
        /// Returns the value set by the OK or Cancel handler, or false if the window is closed some
        /// other way.
        /// </summary>
        bool? Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.ShowDialog()
        {
            return this.ShowDialog();
        }

        object Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.DataContext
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

        void Zaldedor.Tools.WPF.MVVM.Services.IModalWindow.Close()
        {
            Close();
        }
        #endregion
    }
}
