/*
 * Source that raises Updated and Refreshed events for listeners.
 */
using System;

namespace NorbeRex.SharedResources.Interfaces
{
    public interface IPublisher
    {
        event EventHandler Updated;
        event EventHandler Refreshed;
    }
}
