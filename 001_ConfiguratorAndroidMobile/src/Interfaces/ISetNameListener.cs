/*
 * Receives a name string along with a tag identifying the request.
 */
namespace Configurator.AndroidMobile.Interfaces
{
    public interface ISetNameListener
    {
        void OnSetNameListener(string tag, string name);
    }
}
