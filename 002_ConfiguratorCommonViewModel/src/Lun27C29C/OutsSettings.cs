namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The own outputs and the control panel's outputs under remote control: a bit per output of a
    /// DSC panel (bit 0 output 1), the turning-on and turning-off numbers of a Spectra panel's.
    /// </summary>
    public class OutsSettings
    {
        public OutSettings[] Outs = Choices.NewArray<OutSettings>(Choices.OutCount);
        public byte DscOuts;
        public SpectraOutSettings[] SpectraOuts = Choices.NewArray<SpectraOutSettings>(Choices.RemoteOutCount);

        public OutsSettings()
        {
            for (int i = 0; i < Outs.Length; i++)
                Outs[i].RemoteNumber = (byte)(i + 1);
        }
    }
}
