using System.ComponentModel.DataAnnotations;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// A user's key and codes; EmptyKey marks a key slot with no key.
    /// </summary>
    public class KeySettings
    {
        public const uint EmptyKey = 0xFFFFFFFF;

        public uint ButtonKey = EmptyKey;
        [MaxLength(4)]
        public string UserCode = string.Empty;
        [MaxLength(4)]
        public string ForceUserCode = string.Empty;
    }
}
