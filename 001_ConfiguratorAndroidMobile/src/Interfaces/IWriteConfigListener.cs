/*
 * Callback with no arguments for the result of a configuration write.
 */
namespace Configurator.AndroidMobile.Interfaces
{
    public interface IWriteConfigListener
    {
        void OnResultWriteConfigListener();
    }
}
