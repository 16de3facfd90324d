/*
 * Receiver of MainController's workspace reloads; confVM is null after a failed open.
 */
using Configurator.CommonViewModel;

namespace Configurator.AndroidMobile.Interfaces
{
    interface IMainControllerListener
    {
        void OnReloadWorkspace(ConfigurationViewModel confVM);
        void RefreshCategoryTree(ConfigurationViewModel confVM);
    }
}
