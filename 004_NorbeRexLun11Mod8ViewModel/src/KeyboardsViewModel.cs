/*
 * Wires the Lun 11 keyboard base classes to this namespace. The page creates a KeyboardViewModel
 * for each index and a KeyBoardsZoneViewModel for each keyboard zone, given the zone, its number
 * and its keyboard's number.
 */
using Configurator.CommonViewModel.Lun11;

namespace NorbeRex.Lun11Mod8.ViewModel
{
    /// <summary>
    /// The keyboards and their zones.
    /// </summary>
    public class KeyboardsViewModel : Lun11KeyboardsViewModel<KeyboardViewModel, KeyBoardsZoneViewModel>
    {
        public KeyboardsViewModel(Lun11Configuration configuration)
            : base(configuration, index => new KeyboardViewModel(configuration, index),
                (zone, number, keyboard) => new KeyBoardsZoneViewModel(zone, number, keyboard))
        {
        }
    }

    public class KeyboardViewModel : Lun11KeyboardViewModel
    {
        public KeyboardViewModel(Lun11Configuration configuration, int index)
            : base(configuration, index)
        {
        }
    }

    public class KeyBoardsZoneViewModel : Lun11KeyboardZoneViewModel
    {
        /// <summary>
        /// Only forwards to the base; keyboardNumber ties the zone to the keyboard it belongs to.
        /// </summary>
        public KeyBoardsZoneViewModel(Lun11Zone zone, int number, int keyboardNumber)
            : base(zone, number, keyboardNumber)
        {
        }
    }
}
