using System.ComponentModel.DataAnnotations;
using System.Linq;
using Configurator.CommonViewModel.Lun25;

namespace NorbeRex.Lun25.Model
{
    /// <summary>
    /// A Lun 25 group with its users' keys and the mobile phones it reports to.
    /// </summary>
    public class Lun25Group : GroupSettings
    {
        public const int KeyCount = 8;
        public const int PhoneCount = 4;

        public KeySettings[] Keys = Choices.NewArray<KeySettings>(KeyCount);
        [MaxLength(15)]
        public string[] Phones = Enumerable.Repeat(string.Empty, PhoneCount).ToArray();
    }
}
