using Configurator.CommonViewModel;
using Configurator.CommonViewModel.Lun27C29C;

namespace NorbeRex.Lun29C.Model
{
    /// <summary>
    /// A Lun 29C's settings, as its file and its memory hold them; OutExits go with Outs.Outs, one
    /// for one.
    /// </summary>
    public class Lun29CConfiguration
    {
        public CentralSettings Central = new CentralSettings();
        public PhoneLineSettings PhoneLine = new PhoneLineSettings();
        public GprsSettings Gprs = new GprsSettings();
        public OutsSettings Outs = new OutsSettings();
        public OutExitSettings[] OutExits = Choices.NewArray<OutExitSettings>(Choices.OutCount);
        public FtpSettings Ftp = new FtpSettings();
        public AdditionalSettings Additional = new AdditionalSettings();
        public SpeakerphoneSettings Speakerphone = new SpeakerphoneSettings();
    }
}
