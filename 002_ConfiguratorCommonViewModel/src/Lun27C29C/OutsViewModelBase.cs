using System.Linq;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// The outputs page: the control panel's outputs under remote control, a table for a DSC panel
    /// (PanelOut1 to 8, found by name) or a Spectra panel. A number assigned to an own output is not
    /// the panel's.
    /// </summary>
    public abstract class OutsViewModelBase : DecoratorViewModelBase
    {
        private readonly CentralSettings _central;

        protected OutsViewModelBase(OutsSettings outs, CentralSettings central) : base(outs)
        {
            _central = central;
        }

        protected OutsSettings Settings => (OutsSettings)_model;

        public bool IsDscVisible => _central.PanelType == Choices.PanelDsc;

        public bool IsSpectraVisible => _central.PanelType == Choices.PanelSpectra;

        /// <summary>
        /// "0": the group tables have 8 columns; otherwise 16, as a Satel panel has.
        /// </summary>
        public string WidthSatelCol => _central.PanelType == Choices.PanelSatel ? "1" : "0";

        #region DSC outputs

        private bool GetDscOut(int bit)
        {
            return (Settings.DscOuts & (1 << bit)) != 0;
        }

        private void SetDscOut(int bit, bool value)
        {
            Settings.DscOuts = (byte)(value ? Settings.DscOuts | (1 << bit) : Settings.DscOuts & ~(1 << bit));
        }

        private bool IsPanelOut(int number)
        {
            return Settings.Outs.All(o => o.RemoteNumber != number);
        }

        public bool PanelOut1 { get => GetDscOut(0); set => SetDscOut(0, value); }
        public bool PanelOut2 { get => GetDscOut(1); set => SetDscOut(1, value); }
        public bool PanelOut3 { get => GetDscOut(2); set => SetDscOut(2, value); }
        public bool PanelOut4 { get => GetDscOut(3); set => SetDscOut(3, value); }
        public bool PanelOut5 { get => GetDscOut(4); set => SetDscOut(4, value); }
        public bool PanelOut6 { get => GetDscOut(5); set => SetDscOut(5, value); }
        public bool PanelOut7 { get => GetDscOut(6); set => SetDscOut(6, value); }
        public bool PanelOut8 { get => GetDscOut(7); set => SetDscOut(7, value); }

        public bool EnablePanelOut1 => IsPanelOut(1);
        public bool EnablePanelOut2 => IsPanelOut(2);
        public bool EnablePanelOut3 => IsPanelOut(3);
        public bool EnablePanelOut4 => IsPanelOut(4);
        public bool EnablePanelOut5 => IsPanelOut(5);
        public bool EnablePanelOut6 => IsPanelOut(6);
        public bool EnablePanelOut7 => IsPanelOut(7);
        public bool EnablePanelOut8 => IsPanelOut(8);

        #endregion
    }
}
