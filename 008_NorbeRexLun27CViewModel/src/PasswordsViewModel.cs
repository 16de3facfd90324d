using System.Collections.Generic;
using System.Linq;
using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;
using Languages;
using NorbeRex.CommonModel.CustomObjects;
using NorbeRex.Lun27C.Model;

namespace NorbeRex.Lun27C.ViewModel
{
    /// <summary>
    /// The Lun 27C codes page: arming and disarming from the monitoring centre, quick arming, and
    /// the codes with their users' phone numbers.
    /// </summary>
    public class PasswordsViewModel : DecoratorViewModelBase
    {
        private readonly CentralSettings _central;

        public PasswordsViewModel(PasswordsSettings passwords, CentralSettings central) : base(passwords)
        {
            _central = central;
            GroupUserPass = passwords.Codes.Select((c, i) => new PassGroupsViewModel(c,
                i < PasswordsSettings.UserCount ? (i + 1).ToString() : i == PasswordsSettings.UserCount ? Language.CCP : Language.ForceUserCode)).ToList();
        }

        private PasswordsSettings Settings => (PasswordsSettings)_model;

        public bool EnableDisarmingPcn
        {
            get => Settings.EnableDisarmingPcn;
            set => Settings.EnableDisarmingPcn = value;
        }

        public bool EnableArmingPcn
        {
            get => Settings.EnableArmingPcn;
            set => Settings.EnableArmingPcn = value;
        }

        /// <summary>
        /// Quick arming is of the own zones, which guard alone when no panel is connected.
        /// </summary>
        public string VisibleQuickArming => Choices.ToVisibility(_central.PanelType == Choices.PanelNone);

        public bool QuickSet
        {
            get => Settings.QuickSet;
            set => Settings.QuickSet = value;
        }

        public List<PassGroupsViewModel> GroupUserPass { get; }
    }
}
