namespace NorbeRex.Lun29C.Model
{
    /// <summary>
    /// An own output's exit delay and exit time.
    /// </summary>
    public class OutExitSettings
    {
        public ushort Delay;
        public ushort Time;
    }
}
