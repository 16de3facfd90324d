using Configurator.CommonViewModel;
using NorbeRex.Lun29C_4G.Model;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// Base of the Lun 29C-4G view models: each reads and writes the configuration through the
    /// proxy it is given.
    /// </summary>
    public abstract class Lun29C4GViewModelBase : ViewModelBase
    {
        protected readonly BaseLun29C4GConfigurationProxy _model;

        protected Lun29C4GViewModelBase(BaseLun29C4GConfigurationProxy model)
        {
            _model = model;
        }

        protected Lun29C4GConfiguration Config
        {
            get { return ((Lun29C4GConfigurationProxy)_model).Configuration; }
        }

        protected Lun29C4GConfigurationAdditional ConfigAdditional
        {
            get { return ((Lun29C4GConfigurationProxy)_model).ConfigurationAdditional; }
        }
    }
}
