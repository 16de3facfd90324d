namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The numbers that turn one Spectra output on and off; 0 is none.
    /// </summary>
    public class SpectraOutSettings
    {
        public byte On;
        public byte Off;
    }
}
