namespace NorbeRex.Lun11Mod5.Model.Enums
{
    /// <summary>
    /// Group types by the code the configuration stores (the names are Lun11Lists.GroupTypes).
    /// </summary>
    public enum GroupType : byte
    {
        NotUsed,
        WiredGroupPerimeter,
        WiredGroupInternal,
        WiredGroupFire,
        WiredGroup24Hours
    }
}
