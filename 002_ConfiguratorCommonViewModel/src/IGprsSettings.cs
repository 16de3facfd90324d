namespace Configurator.CommonViewModel
{
    /// <summary>
    /// The GPRS settings GprsViewModelBase edits; each panel family keeps them in its own memory
    /// layout (Lun25.GprsSettings, Lun27C29C.GprsSettings).
    /// </summary>
    public interface IGprsSettings
    {
        bool Enabled { get; set; }
        string FirstIP { get; set; }
        string FirstPort { get; set; }
        string SecondIP { get; set; }
        string SecondPort { get; set; }
        /// <summary>
        /// 0 VPN, 1 Internet.
        /// </summary>
        byte NetworkType { get; set; }
        string APN { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        byte CountAttempts { get; set; }
        byte ConfirmationTimeout { get; set; }
        bool GPRSRoaming { get; set; }
        string UpdateApn { get; set; }
        string UpdateUserName { get; set; }
        string UpdatePassword { get; set; }
        bool SendTestWhenSessionStarted { get; set; }
    }
}
