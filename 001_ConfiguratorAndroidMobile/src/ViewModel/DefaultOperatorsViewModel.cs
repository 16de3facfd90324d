/*
 * Builds an editable list of mobile operator settings from a supplied sequence of operator view
 * models. It copies each entry into a new OperatorViewModel instance and tracks the current choice
 * by its Name string. The constructor fills the list and selects the first entry. The Add command
 * appends a blank operator named from the language resources and selects it. Because selection is
 * held as a name, not an object reference, operators that share a name cannot be told apart
 * through SelectedOperator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Languages;
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile.ViewModel
{
    internal class DefaultOperatorsViewModel : ViewModelBase
    {
        /// <summary>
        /// Readonly backing store exposed through OperatorsList; as an ObservableCollection it
        /// raises change notifications, so bound views pick up operators added by the constructor
        /// or the Add command.
        /// </summary>
        private readonly ObservableCollection<OperatorViewModel> _operators = new ObservableCollection<OperatorViewModel>();

        private string _selectedOperator;

        /// <summary>
        /// Holds an operator Name rather than an OperatorViewModel, and raises PropertyChanged on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public string SelectedOperator
        {
            get { return _selectedOperator; }
            set
            {
                _selectedOperator = value;
                OnPropertyChanged(nameof(SelectedOperator));
            }
        }

        public ObservableCollection<OperatorViewModel> OperatorsList => _operators;

        /// <summary>
        /// Choices offered for an operator's network type; only UDP and TCP appear, which is why
        /// incoming VPN types are rewritten below.
        /// </summary>
        public List<string> NetworkTypesList { get; set; }

        /// <summary>
        /// With a null sequence the list stays empty and SelectedOperator stays null;
        /// NetworkTypesList is set before that check, so it is always filled.
        /// </summary>
        public DefaultOperatorsViewModel(IEnumerable<OperatorViewModel> operators)
        {
            NetworkTypesList = new List<string> { "UDP", "TCP" };
            if (operators == null)
                return;

            //переход от УМГ к ДУВ-04 сервер не хочет работать с протоколом VPN
            //перенаправляем на основном сервере, заводим новый операторов на клиенте

            foreach (var item in operators)
            {
                string networkType = item.NetworkType;

                // Contains is a case-sensitive substring test, so any type with "VPN" anywhere in
                // it becomes "UDP", while "TCP" or "UDP" pass through unchanged.
                if (networkType.Contains("VPN"))
                    networkType = "UDP";

                // Every property is copied except NetworkType, which takes the possibly rewritten
                // value; a property added to OperatorViewModel must be added here too, or it is
                // lost in the copy.
                _operators.Add(new OperatorViewModel
                {
                    APN = item.APN,
                    DisplayName = item.DisplayName,
                    CSDFirstPCNOrlan = item.CSDFirstPCNOrlan,
                    CSDFirstQueryOrlan = item.CSDFirstQueryOrlan,
                    CSDSecondPCNOrlan = item.CSDSecondPCNOrlan,
                    CSDSecondQueryOrlan = item.CSDSecondQueryOrlan,
                    FirstIP = item.FirstIP,
                    FirstPort = item.FirstPort,
                    SecondIP = item.SecondIP,
                    SecondPort = item.SecondPort,
                    VoiceFirstPCNOrlan = item.VoiceFirstPCNOrlan,
                    VoiceFirstQueryOrlan = item.VoiceFirstQueryOrlan,
                    VoiceSecondPCNOrlan = item.VoiceSecondPCNOrlan,
                    VoiceSecondQueryOrlan = item.VoiceSecondQueryOrlan,
                    Name = item.Name,
                    Image = item.Image,
                    IsUndo = item.IsUndo,
                    NetworkType = networkType,
                    ThirdIP = item.ThirdIP,
                    ThirdPort = item.ThirdPort,
                    LanComFirstIP = item.LanComFirstIP,
                    LanComFirstPort = item.LanComFirstPort,
                    LanComGateWay = item.LanComGateWay,
                    LanComIP = item.LanComIP,
                    LanComSecondIP = item.LanComSecondIP,
                    LanComSecondPort = item.LanComSecondPort,
                    LanComSubNetMask = item.LanComSubNetMask,
                    PrimaryDNS = item.PrimaryDNS,
                    SecondaryDNS = item.SecondaryDNS,
                    TKFirstPCNOrlan = item.TKFirstPCNOrlan,
                    TKSecondPCNOrlan = item.TKSecondPCNOrlan,
                    DHCP = item.DHCP,
                    RemoteUpdateAPN = item.RemoteUpdateAPN,
                    UserName = item.UserName,
                    UpdateUserName = item.UpdateUserName,
                    Password = item.Password,
                    UpdatePassword = item.UpdatePassword,
                });
            }

            // An empty input sequence leaves nothing to select, so SelectedOperator keeps its null
            // value.
            var operatorViewModel = OperatorsList.FirstOrDefault();

            if (operatorViewModel == null)
                return;

            SelectedOperator = operatorViewModel.Name;
        }

        /// <summary>
        /// Every string field is set to string.Empty rather than left null, and DHCP is false, so
        /// bound editors start from blank values.
        /// </summary>
        void AddNewOperator(string name)
        {
            OperatorsList.Add(new OperatorViewModel
            {
                Name = name,
                FirstIP = string.Empty,
                SecondIP = string.Empty,
                FirstPort = string.Empty,
                SecondPort = string.Empty,
                NetworkType = string.Empty,
                APN = string.Empty,
                CSDFirstPCNOrlan = string.Empty,
                CSDSecondPCNOrlan = string.Empty,
                CSDFirstQueryOrlan = string.Empty,
                CSDSecondQueryOrlan = string.Empty,
                VoiceFirstPCNOrlan = string.Empty,
                VoiceSecondPCNOrlan = string.Empty,
                VoiceFirstQueryOrlan = string.Empty,
                VoiceSecondQueryOrlan = string.Empty,
                ThirdIP = string.Empty,
                ThirdPort = string.Empty,
                LanComFirstIP = string.Empty,
                LanComFirstPort = string.Empty,
                LanComSecondIP = string.Empty,
                LanComSecondPort = string.Empty,
                LanComIP = string.Empty,
                LanComGateWay = string.Empty,
                LanComSubNetMask = string.Empty,
                PrimaryDNS = string.Empty,
                SecondaryDNS = string.Empty,
                TKFirstPCNOrlan = string.Empty,
                TKSecondPCNOrlan = string.Empty,
                DHCP = false,
                RemoteUpdateAPN = string.Empty,
                UserName = string.Empty,
                UpdateUserName = string.Empty,
                Password = string.Empty,
                UpdatePassword = string.Empty,
            });

            // Add appends at the end, so the last item is the operator just created, and its name
            // becomes the selection.
            var newOperator = OperatorsList.LastOrDefault();
            if (newOperator == null) return;
            SelectedOperator = newOperator.Name;
        }

        private CommandViewModel newOperatorCommand;
        /// <summary>
        /// While newOperatorCommand is null, each read builds a new CommandViewModel labelled with
        /// the localized Add text plus "..."; its action ignores the parameter and adds an operator
        /// named Language.NewOperator.
        /// </summary>
        public CommandViewModel NewOperatorCommand
        {
            get
            {
                return newOperatorCommand ??
                    new CommandViewModel(Language.Add + "...", new RelayCommand(
                        param => { AddNewOperator(Language.NewOperator); }));
            }
        }

        public void SaveToFile()
        {
           var xmlSerializer = new System.Xml.Serialization.XmlSerializer(OperatorsList.GetType());
        }
    }
}
