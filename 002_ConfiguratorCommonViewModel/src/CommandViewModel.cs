/*
 * Pairs a display name with an ICommand so a view can bind a labelled action; a null command
 * throws ArgumentException during construction.
 */
using System;
using System.Windows.Input;

namespace Configurator.CommonViewModel
{
    public class CommandViewModel : ViewModelBase
    {
        public CommandViewModel(string displayName, ICommand command)
            : base(displayName)
        {
            if (command == null)
            {
                throw new ArgumentException("command");
            }

            Command = command;
        }

        public ICommand Command { get; private set; }

        public override void Update() { }
    }
}
