/*
 * Refreshes the panel settings view's text when the main window raises its
 * UpdatePanelSettingsStrings event: the constructor subscribes the handler, which reassigns every
 * label and tooltip from DisplayText, pushes a new blink tooltip into the view model and then asks
 * the selected panel, if there is one, to handle the culture change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Designer.ViewModel;
using Designer.Properties;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for PanelSettingsView.xaml
    /// </summary>
    public partial class PanelSettingsView: UserControl
    {
        public PanelSettingsView():base()
        {
            this.InitializeComponent();
            // Only the first open window named AppWindow is used; with no such window the view is
            // not subscribed and its text stays as first loaded.
            if (Application.Current.Windows.Count > 0)
            {
                for (int iCount = 0; iCount < Application.Current.Windows.Count; iCount++)
                {
                    if (Application.Current.Windows[iCount].Name == "AppWindow")
                    {
                        MainWindow appWindow = (MainWindow)Application.Current.Windows[iCount];
                        if (appWindow != null)
                        {
                            appWindow.UpdatePanelSettingsStrings += this.UpdateStringsAsPerCulture;
                        }
                        break;
                    }
                }
            }
        }

        private void UpdateStringsAsPerCulture(object sender, EventArgs e)
        {
            pnlSettingsHeader.Header = DisplayText.PanelSettings;
            PanelTxt.Text = DisplayText.Panel;
            Ledtxt.Text = DisplayText.LEDs;
            LedBtn.ToolTip = DisplayText.SetAlarmLEDsToolTip;
            PsuBtn.Content = DisplayText.PSU;
            PsuBtn.ToolTip = DisplayText.ChoosePSUToolTip;
            LibsBtn.Content = DisplayText.LIBs;
            LibsBtn.ToolTip = DisplayText.ChooseLIBToolTip;
            LoopsTxt.Text = DisplayText.Loops;
            AlarmTxt.Text = DisplayText.Alarm;
            QuiescentTxt.Text = DisplayText.Quiescent;
            LedBlinkingTxt.Text = DisplayText.LEDBlinking;
            PanelBtn.ToolTip = DisplayText.ChoosePanelToolTip;
            // DataContext must be a PanelSettingsViewModel when the event fires, because the
            // direct cast throws InvalidCastException for any other type.
            var viewModel = ((PanelSettingsViewModel)this.DataContext);
            viewModel.BlinkToolTip = DisplayText.LoopLEDsBlinkOff;
            // The panel step runs after the view's own strings are set and is skipped when no
            // panel is selected.
            if (viewModel.Configuration.SelectedPanel != null)
            {
                viewModel.Configuration.SelectedPanel.HandleCultureChangeEvent();
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
