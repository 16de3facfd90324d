/*
 * Receiver told to refresh itself through Update.
 */
namespace NorbeRex.SharedResources.Interfaces
{
    public interface ISubscriber
    {
        void Update();
    }
}
