using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// An output of a Lun 25 mod2 panel. Exit delay and time apply to a groups armed output.
    /// </summary>
    public class OutViewModel : OutViewModelBase
    {
        public OutViewModel(Lun25M2Out output, int number) : base(output, number)
        {
        }

        private Lun25M2Out M2Out => (Lun25M2Out)_model;

        public bool SirenConfirmAck
        {
            get => M2Out.SirenConfirmAck;
            set => M2Out.SirenConfirmAck = value;
        }

        /// <summary>
        /// Seconds; the page takes 0 to 600.
        /// </summary>
        public ushort ExitDelayOuts
        {
            get => M2Out.ExitDelayOuts;
            set => M2Out.ExitDelayOuts = value;
        }

        public ushort ExitTimeOuts
        {
            get => M2Out.ExitTimeOuts;
            set => M2Out.ExitTimeOuts = value;
        }

        public bool IsOutsForbiddenZones => Out.Type == Choices.OutGroupsArmed;
    }
}
