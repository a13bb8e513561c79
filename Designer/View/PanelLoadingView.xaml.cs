/*
 * Keeps the panel loading view in step with the UI culture: the constructor hooks a handler to the
 * main window's UpdatePanelLoadingStrings event, and each time it fires the handler sizes a grid
 * row and adds or removes the selected panel's equipment by the culture's language, then reassigns
 * every label and tooltip from DisplayText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Designer.ViewModel;
using System.Globalization;
using Designer.Properties;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for PanelLoadingView.xaml
    /// </summary>
    public partial class PanelLoadingView : UserControl
    {
        public PanelLoadingView()
        {
            InitializeComponent();
            // Only the first open window named AppWindow is used; if none is open, no handler is
            // added and the event never reaches this view.
            if (Application.Current.Windows.Count > 0)
            {
                for (int iCount = 0; iCount < Application.Current.Windows.Count; iCount++)
                {
                    if (Application.Current.Windows[iCount].Name == "AppWindow")
                    {
                        MainWindow appWindow = (MainWindow)Application.Current.Windows[iCount];
                        if (appWindow != null)
                        {
                            // The window's event keeps a reference to this handler, so the view
                            // stays reachable while the subscription lasts.
                            appWindow.UpdatePanelLoadingStrings += this.UpdateStringsAsPerCulture;
                        }
                        break;
                    }
                }
            }
        }

        private void UpdateStringsAsPerCulture(object sender, EventArgs e)
        {
            // Only the text before the first hyphen is compared: "sv-SE" gives "sv" and a 30-pixel
            // row, "en-GB" gives "en" and a zero-height row, and the invariant culture's empty
            // name also gives a zero-height row.
            var strCurrentlyLoadedCulture = CultureInfo.CurrentUICulture.Name;
            if (!strCurrentlyLoadedCulture.Split('-')[0].ToLower().Equals("sv"))
            {
                // Height 0 collapses the grid's fourth row; the grid needs at least four row
                // definitions for this index.
                this.grdPnlLoading.RowDefinitions[3].Height = new GridLength(0);

            }
            else
            {
                this.grdPnlLoading.RowDefinitions[3].Height = new GridLength(30);
            }

            // The language part decides, as for the row above: a Swedish UI culture adds all
            // equipment, every other culture removes it.
            if (!strCurrentlyLoadedCulture.Split('-')[0].ToLower().Equals("sv"))
            {
                var vm = this.DataContext as PanelLoadingViewModel;
                // With no selected panel the equipment step is skipped, but the labels below are
                // still reassigned.
                if (vm.Configuration.SelectedPanel != null)
                    vm.Configuration.SelectedPanel.RemoveAllEquipments();
            }
            else
            {
                var vm = this.DataContext as PanelLoadingViewModel;
                if (vm.Configuration.SelectedPanel != null)
                    vm.Configuration.SelectedPanel.AddAllEquipments();
            }
            PnlLoadingHeader.Header = DisplayText.PanelLoading;
            AuxiliariesBtn.Content = DisplayText.Auxiliaries;
            AuxiliariesBtn.ToolTip = DisplayText.ChooseAux;
            PeripheralsBtn.Content = DisplayText.Peripherals;
            PeripheralsBtn.ToolTip = DisplayText.ChoosePeriphToolTip;
            SoundersBtn.Content = DisplayText.Sounders;
            SoundersBtn.ToolTip = DisplayText.ChooseSoundersToolTip;
            AlarmTxt.Text = DisplayText.Alarm;
            QuiescentTxt.Text = DisplayText.Quiescent;
            AlarmTxt2.Text = DisplayText.Alarm;
            QuiescentTxt2.Text = DisplayText.Quiescent;
            AlarmTxt3.Text = DisplayText.Alarm;
            ExternalEqptBtn.Content = DisplayText.ExternalEquipment;
            ExternalEqptBtn.ToolTip = DisplayText.ExternalEqupTooltip;
            AlarmTxt4.Text = DisplayText.Alarm;
            QuiescentTxt4.Text = DisplayText.Quiescent;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
