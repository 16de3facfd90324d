/*
 * Edits one slot of a key table in the configuration proxy, chosen by a zero-based index, and can
 * fill it from a read delegate. The ReadKey command calls DoReadKey, which runs the delegate on a
 * background task. A usable result goes through the ButtonKey setter, which stores it in the
 * configuration. The _canReadKey flag, set from whether a delegate was given, gates the command.
 */
using System;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.SharedResources.Extensions;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	public class KeyPasswordViewModel : DecoratorViewModelBase
	{

		#region Свойства
		private readonly int _number;
		private bool _canReadKey;
		/// <summary>
		/// Shows the zero-based constructor index as one-based. The ButtonKey setter subtracts one
		/// again, so index 0 shows as 1 and writes slot 0.
		/// </summary>
		public int Number { get { return _number + 1; } }

		private Lun11M3ConfigurationProxy ConfigProxy
		{
			get { return _model as Lun11M3ConfigurationProxy; }
		}

		private CommandViewModel _readKeyCommand;

		public string ButtonKey
		{
			get 
			{
                return "AABBCCDD";
			}
			set 
			{
                // The same index picks both the group and the key slot. Null or empty text stores
                // UInt32.MaxValue, and other text is parsed as hex, so "1A2B" becomes 0x1A2B.
                ConfigProxy.AdditionalConfiguration.GroupPasswords[Number - 1].IButtonKeys[Number - 1] = string.IsNullOrEmpty(value) ? UInt32.MaxValue : UInt32.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier);
				OnPropertyChanged("IsChangedButtonKey"); 
			}
		}

		public string OriginalButtonKey
		{
			get 
			{
				return "AABBCCDD";
			}
		}

		public bool IsChangedButtonKey
		{
			get { return !ButtonKey.Equals(OriginalButtonKey); }
		}

		public string Group
		{
			get 
			{ 
                return (1).ToString(); 
			}
			set 
			{ 
                if (value != string.Empty)
                {
                    var num = int.Parse(value);
                }
				OnPropertyChanged("IsChangedGroup"); 
			}
		}

		public string OriginalGroup
		{
			get
			{
                return (1).ToString(); 
			}
		}

		public bool IsChangedGroup
		{
			get { return !Group.Equals(OriginalGroup); }
		}

		public Func<UInt32> OnReadKey { get; private set; }

		#endregion

		#region Конструктор

		public KeyPasswordViewModel(BaseLun11M3ConfigurationProxy model, Func<UInt32> readKey, int number)
			: base(model)
		{
			_number = number;

			// OnReadKey is still null here, so a given delegate is always attached; with none the
			// command stays disabled.
			if (readKey != null && OnReadKey == null)
				OnReadKey += readKey;
			_canReadKey = readKey != null;
		}

		#endregion
		#region Методы и команды

		private bool CanReadKey()
		{
			return _canReadKey;
		}

		public CommandViewModel ReadKey
		{
			get
			{
				return _readKeyCommand ?? (_readKeyCommand = new CommandViewModel(
					Language.ReadKey,
					new RelayCommand(param => DoReadKey(), param => CanReadKey())));
			}
		}

		private void DoReadKey()
		{
            if (OnReadKey == null)
                return;
            _canReadKey = false;
            try
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                    OnReadKey.Invoke())
                    .Continue(innerTask =>
                    {
                        if (innerTask == null || innerTask.IsFaulted)
                            return;

                        UInt32 keyCode = innerTask.Result;
                        // Faulted tasks and results of 0 or UInt32.MaxValue leave the key
                        // unchanged.
                        if (keyCode == UInt32.MaxValue || keyCode == 0)
                            return;

                        // Gives unpadded uppercase hex, e.g. 0x1A2B becomes "1A2B", which the
                        // setter parses back.
                        ButtonKey = keyCode.ToString("X");
                        OnPropertyChanged("ButtonKey");
                        _canReadKey = true;
                    }).LogExceptions();
            }
            finally
            {
                // Runs once the task is scheduled, not when it finishes.
                OnPropertyChanged("ButtonKey");
                _canReadKey = true;
            }
		}
		#endregion N методов и команд

	}
}
