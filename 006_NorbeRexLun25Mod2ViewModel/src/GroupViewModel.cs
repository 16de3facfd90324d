/*
 * Adds an editable description to the common group view model. TextGroupDescription reads and
 * writes the Description of the Lun25M2Group passed in, which the model marks with MaxLength 20.
 */
using Configurator.CommonViewModel.Lun25;
using NorbeRex.Lun25Mod2.Model;

namespace NorbeRex.Lun25Mod2.ViewModel
{
    /// <summary>
    /// A Lun 25 mod2 group with its description.
    /// </summary>
    public class GroupViewModel : GroupViewModelBase
    {
        public GroupViewModel(Lun25M2Group group, int number, LindBusSettings bus) : base(group, number, bus)
        {
        }

        public string TextGroupDescription
        {
            get => ((Lun25M2Group)_model).Description;
            set => ((Lun25M2Group)_model).Description = value;
        }
    }
}
