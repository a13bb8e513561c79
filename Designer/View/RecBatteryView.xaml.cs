/*
 * Code-behind for the battery settings panel. On construction it finds the main window and
 * subscribes to its UpdateBatterySettingsStrings event, whose handler reloads labels and tooltips
 * from DisplayText and then tells the battery model about the culture change. The focus handlers
 * keep focus in a text box while its binding has a validation error.
 */
using System.Windows.Controls;
using System.Windows;
using Designer.Common;
using Designer.ViewModel;
using System.Windows.Input;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for RecBatteryView.xaml
    /// </summary>
    public partial class RecBatteryView : UserControl
    {
        public RecBatteryView()
        {
            InitializeComponent();

            if (System.Windows.Application.Current.Windows.Count > 0)
            {
                for (int i = 0; i < System.Windows.Application.Current.Windows.Count; i++)
                {

                    // Only the first window named AppWindow is used. If none exists when the
                    // control is built, no handler is attached and culture changes leave these
                    // strings unchanged.
                    if (System.Windows.Application.Current.Windows[i].Name == "AppWindow")
                    {
                        MainWindow mywindow = (MainWindow)System.Windows.Application.Current.Windows[i];

                        if (mywindow != null)
                        {
                            mywindow.UpdateBatterySettingsStrings += new System.EventHandler(UpdateStringsAsPerCulture);

                        }

                        break;
                    }
                    
                }
            }
        }

        private void AlarmBackUpTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            if (Validation.GetHasError(box))
            {
                e.Handled = true;
            }
        }

        private void QuiescentBackUpTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (Validation.GetHasError(((TextBox)sender)))
            {
                // Marking PreviewLostKeyboardFocus handled cancels the focus change, so focus
                // can't leave the box until its value is valid.
                e.Handled = true;
            }
        }

        private void UpdateStringsAsPerCulture(object sender, System.EventArgs e)
        {
            this.BatterySettingsHeader.Header =Designer.Properties.DisplayText.BatterySettings;
            this.BackUpReqTxt.Text = Designer.Properties.DisplayText.BackUpPeriodRequired;
            this.AlarmBackUpTextBox.ToolTip = Designer.Properties.DisplayText.BatteryAlarmBackUpToolTip;
            this.QuiescentBackUpTextBox.ToolTip = Designer.Properties.DisplayText.BatteryQuiescentBackUpToolTip;
            this.DerateBtn.Content = Designer.Properties.DisplayText.DeRating;
            this.DerateBtn.ToolTip = Designer.Properties.DisplayText.BatteryDerateToolTip;
            this.AlarmTxt.Text = Designer.Properties.DisplayText.Alarm;
            this.QuiescentTxt.Text = Designer.Properties.DisplayText.Quiescent;

            // The direct cast throws if DataContext is another type. A null DataContext skips the
            // battery update, but the labels are already refreshed.
            var settings = (BatterySettingsViewModel)DataContext;
            if (settings != null)
            {
                settings.Configuration.Battery.HandleCultureChangeEvent();
            }
        }
    }
}
