using System.Windows;
using Designer.ViewModel;
using Zaldedor.Tools.WPF.MVVM.Services;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for LoopDesignerDialog.xaml
    /// </summary>
    public partial class LoopDesignerDialog : Window, IModalWindow
    {
        public LoopDesignerDialog()
        {
            InitializeComponent();
            DataContextChanged += LoopDesignerDialog_DataContextChanged;
        }

        /// <summary>
        /// The view model's routed commands (add, update, remove, details, boosters, cable) are
        /// handled by its own CommandBindings, which join the window's when it becomes the
        /// DataContext.
        /// </summary>
        private void LoopDesignerDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as LoopDesignerDialogViewModel;
            if (viewModel != null)
            {
                CommandBindings.AddRange(viewModel.CommandBindings);
            }
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
