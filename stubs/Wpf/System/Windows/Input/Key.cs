// Stand-in for WPF's System.Windows.Input.Key: the digit keys that CommonExtension.ToNumber maps,
// with WPF's values.
namespace System.Windows.Input
{
    public enum Key
    {
        D0 = 34, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        NumPad0 = 74, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9
    }
}
