/*
 * Builds 256 key entries and the group choices shown with them. Each KeyPasswordViewModel gets the
 * shared model, the same read delegate and its index from 0 to 255. Once all the entries exist,
 * the model's CloneKeysPasswords is called and then Update runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Languages;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	public class KeysPasswordsViewModel : SimBaseViewModel
	{
		private BaseLun11M3ConfigurationProxy _model;

		#region Свойства

		private Func<UInt32> _onReadKey { get; set; }
		private Lun11M3ConfigurationProxy ConfigProxy
		{
			get { return _model as Lun11M3ConfigurationProxy; }
		}

        Dictionary<byte, string> _selectGroups;
        private readonly ObservableCollection<KeyPasswordViewModel> _lstKeysPass =
                new ObservableCollection<KeyPasswordViewModel>();
        public ObservableCollection<KeyPasswordViewModel> LstKeysPass { get { return _lstKeysPass; } }

        /// <summary>
        /// Starts equal to the label stored under key 0, so the all-groups choice is selected at
        /// first.
        /// </summary>
        private string _numberSelectGroup = "Все группы";
		#endregion

		#region Конструктор

        public KeysPasswordsViewModel(BaseLun11M3ConfigurationProxy model, Func<UInt32> onReadKey)
            : base(model)
		{
			_model = model;
            _onReadKey = onReadKey;

            // Key 0 holds the all-groups label and keys 1 to 16 hold numbered group labels.
            // One-digit numbers get two leading spaces so they line up with two-digit ones.
            _selectGroups = new Dictionary<byte, string>
            {
                {0,"Все группы" },
                {1,"  1 " + Language.Group},{2,"  2 " + Language.Group},{3,"  3 " + Language.Group},
                {4,"  4 " + Language.Group},{5,"  5 " + Language.Group},{6,"  6 " + Language.Group},
                {7,"  7 " + Language.Group},{8,"  8 " + Language.Group},{9,"  9 " + Language.Group},
                {10,"10 " + Language.Group},{11,"11 " + Language.Group},{12,"12 " + Language.Group},
                {13,"13 " + Language.Group},{14,"14 " + Language.Group},{15,"15 " + Language.Group},
                {16,"16 " + Language.Group}
            };
            SelectGroupsList = new List<string>(_selectGroups.Values);

            // Index i is zero-based, and each child shows it as i + 1.
            for (int i = 0; i < 256; i++)
            {
                _lstKeysPass.Add(new KeyPasswordViewModel(this._model, _onReadKey, i));
            }
			_model.CloneKeysPasswords();
            
			Update();
		}

		#endregion

        public List<string> SelectGroupsList { get; set; }

        public string SelectGroup
        {
            get { return _numberSelectGroup; }
            set { _numberSelectGroup = value; }
        }

		/// <summary>
		/// Raises Refreshed first, then runs UpdateBinding on this instance.
		/// </summary>
		public override void Update()
		{
			RaiseRefreshed();
			UpdateBinding(this);
		}
	}
}
