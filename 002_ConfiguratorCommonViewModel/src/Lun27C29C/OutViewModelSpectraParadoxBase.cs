using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun27C29C
{
    /// <summary>
    /// One output of a Spectra panel under remote control, with the numbers that turn it on and off
    /// (0, none, to 63); its number is free unless an own output has it.
    /// </summary>
    public abstract class OutViewModelSpectraParadoxBase : DecoratorViewModelBase
    {
        private readonly OutSettings[] _outs;

        protected OutViewModelSpectraParadoxBase(SpectraOutSettings output, int number, OutSettings[] outs) : base(output)
        {
            Number = number;
            _outs = outs;
        }

        private SpectraOutSettings Out => (SpectraOutSettings)_model;

        public int Number { get; }

        public bool IsEnableNotPgm => _outs.All(o => o.RemoteNumber != Number);

        public List<string> NumOnSpectraList => Choices.Numbers(0, 63);

        public string NumOnSpectra
        {
            get => Out.On.ToString();
            set => Out.On = byte.Parse(value);
        }

        public List<string> NumOffSpectraList => Choices.Numbers(0, 63);

        public string NumOffSpectra
        {
            get => Out.Off.ToString();
            set => Out.Off = byte.Parse(value);
        }
    }
}
