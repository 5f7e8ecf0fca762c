using Xamarin.Forms;

namespace TelreRen.Mobile.Forms
{
    /// <summary>Shared values read by the XAML through x:Static.</summary>
    public static class Constants
    {
        public static readonly Color TextColor = Color.Black;
    }
}
