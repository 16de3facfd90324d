/*
 * Holds two ushort values, vBoot and vApp, as a single value type.
 */
namespace Configurator.AndroidMobile.Services
{
    public struct NotUpdateLfu
    {
        public ushort vBoot;
        public ushort vApp;
    }
}
