/*
 * Operations a caller can request on a device; values are implicit, from Read = 0 to PCN_Write =
 * 20, so inserting a member renumbers every one after it.
 */
namespace NorbeRex.SharedResources.Enums
{
    public enum LocalOperation
    {
        Read,
        WriteAll,
        ReadJournal,
        EraseJournal,
        WriteMainConfig,
        WriteKeysConfig,
        CompareConfigs,
        Write,
        ReadAll,
        Upload,
        DownloadApp,
        Format,
        READ_INFO_FROM_DEVICE,
        READ_CORE_SETTINGS_FROM_DEVICE,
        READ_JOURNAL_FROM_DEVICE,
        ERASE_JOURNAL,
        ERASE_STATISTICS,
        ON_CHIP_READ,
        ON_CHIP_SEND,
        PCN_Read,
        PCN_Write
    }
}
