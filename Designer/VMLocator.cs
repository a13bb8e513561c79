/*
 * Exposes each registered view model through an instance property that reads App.UnityContainer on
 * every access. Nothing is cached, so each getter returns whatever OnStartup registered.
 */
using Designer.ViewModel;

namespace Designer
{
    /// <summary>
    /// Until OnStartup stores the container, App.UnityContainer is null and any getter here throws
    /// a NullReferenceException.
    /// </summary>
    public class VMLocator
    {
        #region V1.4

        public MainPageViewModel MainPageViewModel
        {
            get
            {
                // Returns the MainPageViewModel registered in OnStartup, which was built from the
                // other registered view models.
                return App.UnityContainer.ItemMainPageViewModel;
            }
        }

        public PanelSettingsViewModel PanelSettingsViewModel
        {
            get
            {
                return App.UnityContainer.ItemPanelSettingsViewModel;
            }
        }

        public LoopLoadingViewModel LoopLoadingViewModel
        {
            get
            {
                return App.UnityContainer.ItemLoopLoadingViewModel;
            }
        }

        public PanelLoadingViewModel PanelLoadingViewModel
        {
            get
            {
                return App.UnityContainer.ItemPanelLoadingViewModel;
            }
        }

        public BatterySettingsViewModel BatterySettingsViewModel
        {
            get
            {
                return App.UnityContainer.ItemBatterySettingsViewModel;
            }
        }

        public BatterySelectViewModel BatterySelectViewModel
        {
            get
            {
                return App.UnityContainer.ItemBatterySelectViewModel;
            }
        }

        public PreferencesViewModel PreferencesViewModel
        {
            get
            {
                return App.UnityContainer.ItemPreferencesViewModel;
            }
        }

        #endregion
    }
}
