/*
 * Code-behind for the battery selection panel. It subscribes to the UpdateBatterySelectStrings
 * event of the window named AppWindow, and its handler reloads the header and the Auto and Manual
 * captions and tooltips from DisplayText.
 */
using System.Windows.Controls;
using Designer.ViewModel;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for SelectBatteryView.xaml
    /// </summary>
    public partial class SelectBatteryView : UserControl
    {
        public SelectBatteryView()
        {

            InitializeComponent();

            if (System.Windows.Application.Current.Windows.Count > 0)
            {
                for (int i = 0; i < System.Windows.Application.Current.Windows.Count; i++)
                {

                    // The loop stops at the first window named AppWindow. Without one at
                    // construction time, this control never receives culture updates.
                    if (System.Windows.Application.Current.Windows[i].Name == "AppWindow")
                    {
                        MainWindow mywindow = (MainWindow)System.Windows.Application.Current.Windows[i];

                        if (mywindow != null)
                        {
                            mywindow.UpdateBatterySelectStrings += new System.EventHandler(UpdateStringsAsPerCulture);
                        }

                        break;
                    }

                }
            }
        }

        private void UpdateStringsAsPerCulture(object sender, System.EventArgs e)
        {
            // Only displayed text changes here; unlike RecBatteryView, the data context is left
            // alone.
            this.BatterySelectHeader.Header = Designer.Properties.DisplayText.Battery;
            this.Auto.Content = Designer.Properties.DisplayText.Auto;
            this.Auto.ToolTip = Designer.Properties.DisplayText.BatteryAutoSelectToolTip;

            this.Manual.Content =Designer.Properties.DisplayText.Manual;
            this.Manual.ToolTip = Designer.Properties.DisplayText.BatteryManualSelectToolTip;
        }
    }
}
