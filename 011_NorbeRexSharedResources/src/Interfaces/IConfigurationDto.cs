/*
 * Contract for a configuration byte block with its start address and kind.
 */
using NorbeRex.SharedResources.Enums;

namespace NorbeRex.SharedResources.Interfaces
{
    public interface IConfigurationDto
    {
        int BaseAddress { get; }

        byte[] Buffer { get; set; }

        int Length { get; }

        TypeConfigEnum TypeConfig { get; set; }
    }
}
