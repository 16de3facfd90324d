/*
 * Lists input line wiring kinds with explicit byte codes 0 through 6.
 */
namespace NorbeRex.Lun29C_4G.Model.Enums
{
    public enum LineType : byte
    {
        NormalOpen = 0,
        NormalClose = 1,
        EOL_NO = 2,
        EOL_2_NO = 3,
        EOL_2_NC = 4,
        EOL_NC = 5,
        EOL_NO_NC = 6
    }
}
