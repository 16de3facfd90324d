/*
 * Receives a chosen file name along with a tag identifying the request.
 */
namespace Configurator.AndroidMobile.Interfaces
{
    public interface ISelectFileListener
    {
        void OnSelectFile(string tag, string fileName);
    }
}
