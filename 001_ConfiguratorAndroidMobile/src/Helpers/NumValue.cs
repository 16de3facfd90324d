/*
 * Holds an integer paired with a string and has no behavior of its own.
 */
namespace Configurator.AndroidMobile.Helpers
{
    public class NumValue
    {        
        public int Num { get; set; }
        public string Value { get; set; }
    }
}
