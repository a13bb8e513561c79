/*
 * A modal OK/Cancel dialog that closes by setting DialogResult and can be dragged by the user. Its
 * window members are also exposed through the IModalWindow interface, so a service can show it,
 * set its DataContext and read its result without knowing the Window type.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for ItemCountDialog.xaml
    /// </summary>
    public partial class ItemCountDialog : Window, Zaldedor.Tools.WPF.MVVM.Services.IModalWindow
    {
        public ItemCountDialog()
        {
            InitializeComponent();
            // The main window's font size is copied only once, at construction, so later changes
            // to it are not followed. Application.Current.MainWindow must already exist when this
            // dialog is created.
            this.FontSize = Application.Current.MainWindow.FontSize;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, and ShowDialog
            // returns this value.
            DialogResult = false;
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left button stays down, so it is called only
            // from a left-button-down handler.
            DragMove();
        }

        # region IModalWindow
        /// <summary>
        /// Each explicit interface member forwards to the matching Window member, so callers
        /// holding only the interface get ordinary Window behaviour.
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
        # endregion
    }
}
