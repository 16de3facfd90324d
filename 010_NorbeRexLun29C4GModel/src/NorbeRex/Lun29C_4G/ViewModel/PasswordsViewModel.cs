using System.Collections.Generic;
using System.Linq;

namespace NorbeRex.Lun29C_4G.ViewModel
{
    /// <summary>
    /// What the monitoring station may do, and the user code of each group.
    /// </summary>
    public class PasswordsViewModel : Lun29C4GViewModelBase
    {
        private const string Visible = "Visible";

        public PasswordsViewModel(BaseLun29C4GConfigurationProxy model)
            : base(model)
        {
            GroupUserPass = Enumerable.Range(0, Config.GroupPasswords.UserPasswords.Length)
                .Select(i => new PassGroupsViewModel(model, i)).ToList();
        }

        public bool EnableDisarmingPcn
        {
            get { return Config.EnableDisarmingPcn != 0; }
            set { Config.EnableDisarmingPcn = (byte)(value ? 1 : 0); }
        }

        public bool EnableArmingPcn
        {
            get { return Config.EnableArmingPcn != 0; }
            set { Config.EnableArmingPcn = (byte)(value ? 1 : 0); }
        }

        public bool QuickSet
        {
            get { return Config.QuickSet != 0; }
            set { Config.QuickSet = (byte)(value ? 1 : 0); }
        }

        /// <summary>
        /// Always shown: the Lun 29C-4G sets no condition on it.
        /// </summary>
        public string VisibleQuickArming
        {
            get { return Visible; }
        }

        /// <summary>
        /// Always shown: the Lun 29C-4G sets no condition on it.
        /// </summary>
        public string VisibleUserPass
        {
            get { return Visible; }
        }

        public List<PassGroupsViewModel> GroupUserPass { get; private set; }
    }
}
