using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod5.ViewModel
{
    /// <summary>
    /// The MRV-8 output module.
    /// </summary>
    public class Mrv8ViewModel : Lun11Mrv8ViewModel<MrvOutViewModel>
    {
        public Mrv8ViewModel(Lun11Configuration configuration)
            : base(configuration, (output, number) => new MrvOutViewModel(output, number))
        {
        }
    }

    /// <summary>
    /// An output of the panel or of an extender ("-" for the panel's own).
    /// </summary>
    public class OutViewModel : Lun11OutViewModel
    {
        public OutViewModel(Lun11Out output, int number, string extenderNumber)
            : base(output, number)
        {
            ExtenderNumber = extenderNumber;
        }

        public string ExtenderNumber { get; }
    }

    /// <summary>
    /// An MRV-8 output.
    /// </summary>
    public class MrvOutViewModel : OutViewModel
    {
        public MrvOutViewModel(Lun11Out output, int number)
            : base(output, number, string.Empty)
        {
        }
    }
}
