/*
 * Holds the shared configuration for battery selection, taken once from the container when the
 * view model is built.
 */
using Zaldedor.Tools.LBC.Calculations;
using Zaldedor.Tools.WPF.MVVM;
using Designer.Model.Interfaces;
using Designer.Services.Interfaces;

namespace Designer.ViewModel
{
    public class BatterySelectViewModel : ViewModelBase
    {
        private IUnityReplacement _container;
        public IConfiguration Configuration { get; private set; }

        public BatterySelectViewModel(IUnityReplacement container, ILoopCalculator loopCalc)
        {
            _container = container;
            // The property keeps the instance read here and does not query the container again.
            Configuration = _container.ItemConfiguration;
        }
    }
}
