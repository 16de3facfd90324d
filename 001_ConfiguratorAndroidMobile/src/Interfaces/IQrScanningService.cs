/*
 * Asynchronous scan that completes with its result as a string.
 */
using System.Threading.Tasks;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface IQrScanningService
    {
        Task<string> ScanAsync();
    }
}
