using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun27C.Model
{
    /// <summary>
    /// Arming and disarming from the monitoring centre, quick arming, and the codes: the users'
    /// (UserCount), then the monitoring centre's and the duress code.
    /// </summary>
    public class PasswordsSettings
    {
        public const int UserCount = 8;

        public bool EnableDisarmingPcn;
        public bool EnableArmingPcn;
        public bool QuickSet;
        public UserCodeSettings[] Codes = Choices.NewArray<UserCodeSettings>(UserCount + 2);
    }
}
