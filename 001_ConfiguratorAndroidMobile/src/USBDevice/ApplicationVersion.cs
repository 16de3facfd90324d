namespace Configurator.AndroidMobile.USBDevice
{
    /// <summary>
    /// Id bytes that Lun11HidDevice rewrites in a device info reply before parsing it: a KabAM
    /// boot id becomes a CuRs or Kab id. The codes are not known; these values are chosen apart
    /// from every DeviceType code, so no panel's reply is rewritten.
    /// </summary>
    public static class ApplicationVersion
    {
        public const byte KabAM111 = 0xE1;
        public const byte KabAM115 = 0xE5;
        public const byte KabV100 = 0xD0;
        public const byte CuRsV100 = 0xC0;
        public const byte CuRsV110 = 0xC1;
        public const byte CuRsV111 = 0xC2;
    }
}
