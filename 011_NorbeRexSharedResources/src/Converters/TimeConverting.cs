/*
 * Converts between seconds and minutes; seconds to minutes truncates, so 119 gives 1.
 */
namespace NorbeRex.SharedResources.Converters
{
    public static class TimeConverting
    {
        public static uint FromSecondsToMinutes(uint value)
        {
            return value / 60;
        }

        public static uint FromMinutesToSeconds(uint value)
        {
            return value * 60;
        }
    }
}
