namespace Configurator.CommonViewModel
{
    /// <summary>
    /// Limits the pages check entries against.
    /// </summary>
    public static class HelperVariable
    {
        /// <summary>
        /// The longest timeout in minutes: one day less a minute.
        /// </summary>
        public const int MAX_MINUTES_1439 = 1439;
    }
}
