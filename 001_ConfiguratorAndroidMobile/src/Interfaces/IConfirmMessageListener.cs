/*
 * Receives the confirmation of a dialog together with an arbitrary data object.
 */
namespace Configurator.AndroidMobile.Interfaces
{
    public interface IConfirmMessageListener
    {
        void onConfirmDialog(object data);
    }
}
