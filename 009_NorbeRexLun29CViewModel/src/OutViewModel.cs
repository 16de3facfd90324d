using Configurator.CommonViewModel.Lun27C29C;
using NorbeRex.Lun29C.Model;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// An own output of a Lun 29C, with the exit delay and exit time of an armed output.
    /// </summary>
    public class OutViewModel : OutViewModelBase
    {
        private readonly OutExitSettings _exit;

        public OutViewModel(OutSettings output, OutExitSettings exit, int number) : base(output, number)
        {
            _exit = exit;
        }

        public bool IsForbiddenOut => Out.Type == Choices.OutGroupsArmed;

        public ushort ExitDelayOuts
        {
            get => _exit.Delay;
            set => _exit.Delay = value;
        }

        public ushort ExitTimeOuts
        {
            get => _exit.Time;
            set => _exit.Time = value;
        }
    }
}
