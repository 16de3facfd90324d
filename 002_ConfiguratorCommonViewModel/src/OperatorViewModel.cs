/*
 * Holds one operator's connection settings: IP addresses, ports, APNs, LAN settings, DNS servers
 * and credentials. Every setting is a string except DHCP, which is a bool. The class is marked
 * Serializable.
 */
using System;

namespace Configurator.CommonViewModel
{
    [Serializable()]
    public class OperatorViewModel : ViewModelBase
    {
        /// <summary>
        /// Name is the only property backed by a field, so it is the only one that raises
        /// PropertyChanged.
        /// </summary>
        private string _name;
        public string Name{
            get{ return _name; }
            set {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// These auto-properties raise no notification, so a bound view that has already read one
        /// will not refresh when it changes later.
        /// </summary>
        public string FirstIP { get; set;}
        public string SecondIP { get; set;}
        public string FirstPort { get; set;}
        public string SecondPort { get; set;}
        public string NetworkType { get; set; }
        public string APN { get; set; }
        public string CSDFirstPCNOrlan { get; set; }
        public string CSDSecondPCNOrlan { get; set; }
        public string CSDFirstQueryOrlan { get; set; }
        public string CSDSecondQueryOrlan { get; set; }
        public string VoiceFirstPCNOrlan { get; set; }
        public string VoiceSecondPCNOrlan { get; set; }
        public string VoiceFirstQueryOrlan { get; set; }
        public string VoiceSecondQueryOrlan { get; set; }
        public string ThirdIP { get; set; }
        public string ThirdPort { get; set; }
        public string LanComFirstIP { get; set; }
        public string LanComFirstPort { get; set; }
        public string LanComSecondIP { get; set; }
        public string LanComSecondPort { get; set; }
        public string LanComIP { get; set; }
        public string LanComGateWay { get; set; }
        public string LanComSubNetMask { get; set; }
        public string PrimaryDNS { get; set; }
        public string SecondaryDNS { get; set; }
        public string TKFirstPCNOrlan { get; set; }
        public string TKSecondPCNOrlan { get; set; }
        /// <summary>
        /// DHCP is the only non-string setting.
        /// </summary>
        public bool DHCP { get; set; }
        public string RemoteUpdateAPN { get; set; }
        public string UserName { get; set; }
        public string UpdateUserName { get; set; }
        public string Password { get; set; }
        public string UpdatePassword { get; set; }

        /// <summary>
        /// WorkspaceViewModel.CreateOperatorViewModelList calls this parameterless constructor and
        /// fills the object through an object initializer.
        /// </summary>
        public OperatorViewModel()
        { }
    }
}
