/*
 * Callbacks for a password prompt: setting a password with a follow-up action, or cancelling.
 */
using System;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface IConfigPassword
    {
        bool OnSetPasswordListener(string password, Action callback);
        void OnCancelPasswordListener();
    }
}
