using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// An output of a Spectra panel connected to a Lun 29C.
    /// </summary>
    public class OutViewModelSpectraParadox : OutViewModelSpectraParadoxBase
    {
        public OutViewModelSpectraParadox(SpectraOutSettings output, int number, OutSettings[] outs) : base(output, number, outs)
        {
        }
    }
}
