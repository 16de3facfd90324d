using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.Lun29C.Model;

namespace NorbeRex.Lun29C.ViewModel
{
    /// <summary>
    /// The Lun 29C general page; a control panel can also reach it over a telephone line, whose
    /// settings the page shows in a table.
    /// </summary>
    public class CentralViewModel : CentralViewModelBase
    {
        private readonly PhoneLineSettings _phoneLine;

        public CentralViewModel(CentralSettings central, PhoneLineSettings phoneLine)
            : base(central, Choices.PanelTypes.Concat(new[] { "Contact ID" }).ToList())
        {
            _phoneLine = phoneLine;
        }

        private bool IsPhoneLine => Central.PanelType == Choices.PanelPhoneLine;

        public string VisiblePhoneLine => Choices.ToVisibility(IsPhoneLine);

        public bool EnableDialMode => IsPhoneLine;

        /// <summary>
        /// In the intrusion mode the panel's alarms come over the line, and the delays and the test
        /// apply.
        /// </summary>
        public List<string> Mode9сList => new List<string> { Language.NotUsed, Language.Intrusion };

        public string Mode9с
        {
            get => Mode9сList.ElementAtOrDefault(_phoneLine.Mode);
            set => _phoneLine.Mode = (byte)Mode9сList.IndexOf(value);
        }

        public byte HandshakeDelay
        {
            get => _phoneLine.HandshakeDelay;
            set => _phoneLine.HandshakeDelay = value;
        }

        public byte WaitingDialing
        {
            get => _phoneLine.WaitingDialing;
            set => _phoneLine.WaitingDialing = value;
        }

        public uint DialTestTimeout
        {
            get => _phoneLine.DialTestTimeout;
            set => _phoneLine.DialTestTimeout = (ushort)value;
        }

        public bool DialSwitch24v
        {
            get => _phoneLine.Switch24v;
            set => _phoneLine.Switch24v = value;
        }

        public bool DialSwitchTest
        {
            get => _phoneLine.SwitchTest;
            set => _phoneLine.SwitchTest = value;
        }
    }
}
