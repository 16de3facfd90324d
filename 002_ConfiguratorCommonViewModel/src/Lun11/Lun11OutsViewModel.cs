/*
 * Edits one output of a Lun11Configuration and the set of outputs in configuration.Mrv8Outs.
 * Lun11OutViewModel reads and writes its Lun11Out on every access and reuses the group mask
 * members of its base. Its Is... flags are worked out from the stored type code, so the page can
 * enable fields per type. Lun11Mrv8ViewModel creates one output view model per entry through
 * createOut, numbering them from 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Languages;

namespace Configurator.CommonViewModel.Lun11
{
    /// <summary>
    /// One output. The type decides the rest: a zone repeater repeats one zone and has no groups,
    /// only a siren confirms key fob and siren commands, and only a forbidden-zones output has
    /// exit delay and time.
    /// </summary>
    public class Lun11OutViewModel : Lun11GroupsMaskViewModel
    {
        /// <summary>
        /// Protected so the wireless output view model can reach the identifier and repeater of the
        /// same record.
        /// </summary>
        protected readonly Lun11Out _out;

        public Lun11OutViewModel(Lun11Out output, int number)
        {
            _out = output;
            Number = number;
        }

        public int Number { get; }

        protected override ushort GroupsMask
        {
            get { return _out.GroupsMask; }
            set { _out.GroupsMask = value; }
        }

        public List<string> Types { get { return Lun11Lists.OutTypes; } }

        /// <summary>
        /// The type is stored as its index in OutTypes; a name missing from the list keeps the
        /// current code.
        /// </summary>
        public string Type
        {
            get { return Lun11Lists.Name(Lun11Lists.OutTypes, _out.Type); }
            set { _out.Type = Lun11Lists.Code(Lun11Lists.OutTypes, value, _out.Type); }
        }

        public List<string> ZonesNumbers { get; } = Lun11Lists.NotUseAnd(1, 192);

        /// <summary>
        /// Code 0 is "Not used" and code n is zone n, up to 192.
        /// </summary>
        public string ZoneNumber
        {
            get { return Lun11Lists.Name(ZonesNumbers, _out.Zone); }
            set { _out.Zone = Lun11Lists.Code(ZonesNumbers, value, _out.Zone); }
        }

        public bool IsZoneRepeater
        {
            get { return _out.Type == Lun11Lists.OutZoneRepeater; }
        }

        /// <summary>
        /// Groups are offered for every type except "not used" (code 0) and the zone repeater (code
        /// 4).
        /// </summary>
        public bool IsGroupCheckEnabled
        {
            get { return _out.Type != 0 && !IsZoneRepeater; }
        }

        /// <summary>
        /// Code 1 is the "Siren" entry of OutTypes.
        /// </summary>
        public bool OutsAsSirenKeyFobAckVisible
        {
            get { return _out.Type == 1; }
        }

        public bool OutsAsSirenKeyFobAck
        {
            get { return _out.KeyFobAck; }
            set { _out.KeyFobAck = value; }
        }

        public bool SirenConfirmAck
        {
            get { return _out.SirenAck; }
            set { _out.SirenAck = value; }
        }

        public bool IsOutsForbiddenZones
        {
            get { return _out.Type == Lun11Lists.OutForbiddenZones; }
        }

        public ushort ExitDelayOuts
        {
            get { return _out.ExitDelay; }
            set { _out.ExitDelay = value; }
        }

        public ushort ExitTimeOuts
        {
            get { return _out.ExitTime; }
            set { _out.ExitTime = value; }
        }

        public string TextOut
        {
            get { return _out.Text; }
            set { _out.Text = value; }
        }
    }

    /// <summary>
    /// The MRV-8 output module.
    /// </summary>
    public class Lun11Mrv8ViewModel<TOut> : ViewModelBase
    {
        readonly Lun11Configuration _configuration;

        public Lun11Mrv8ViewModel(Lun11Configuration configuration, Func<Lun11Out, int, TOut> createOut)
        {
            _configuration = configuration;
            Outs = new ObservableCollection<TOut>(configuration.Mrv8Outs.Select((o, i) => createOut(o, i + 1)));
        }

        public bool Enabled
        {
            get { return _configuration.Mrv8Enabled; }
            set { _configuration.Mrv8Enabled = value; }
        }

        public ObservableCollection<TOut> Outs { get; }
    }
}
