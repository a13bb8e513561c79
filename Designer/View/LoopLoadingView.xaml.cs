using System.Windows.Controls;

namespace Designer.View
{
    /// <summary>
    /// Interaction logic for LoopLoadingView.xaml
    /// </summary>
    public partial class LoopLoadingView : UserControl
    {
        /// <summary>
        /// Subscribes to the main window, found by the name AppWindow, so the labels follow the
        /// language, as the other views of the main window do.
        /// </summary>
        public LoopLoadingView()
        {
            InitializeComponent();

            if (System.Windows.Application.Current.Windows.Count > 0)
            {
                for (int i = 0; i < System.Windows.Application.Current.Windows.Count; i++)
                {
                    if (System.Windows.Application.Current.Windows[i].Name == "AppWindow")
                    {
                        MainWindow mywindow = (MainWindow)System.Windows.Application.Current.Windows[i];

                        if (mywindow != null)
                        {
                            mywindow.UpdateLoopLoadingStrings += new System.EventHandler(UpdateStringsAsPerCulture);
                        }

                        break;
                    }
                }
            }
        }

        private void UpdateStringsAsPerCulture(object sender, System.EventArgs e)
        {
            this.LoopLoadingHeader.Header = Designer.Properties.DisplayText.Loops;
            this.AlarmTxt.Text = Designer.Properties.DisplayText.Alarm;
            this.QuiescentTxt.Text = Designer.Properties.DisplayText.Quiescent;
        }
    }
}
