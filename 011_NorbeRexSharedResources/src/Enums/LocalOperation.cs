namespace NorbeRex.SharedResources.Enums
{
    /// <summary>
    /// Local operations that can be requested on a connected device.
    /// </summary>
    public enum LocalOperation
    {
        Read,
        WriteAll,
        ReadJournal,
        EraseJournal,
        WriteMainConfig,
        WriteKeysConfig,
        CompareConfigs
    }
}
