using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Controls
{
    /// <summary>The check box of the answer rows and the notice page; CheckColor is the tick colour.</summary>
    public class Checkbox : CheckBox
    {
        public static readonly BindableProperty CheckedOutlineColorProperty = BindableProperty.Create(nameof(CheckedOutlineColor), typeof(Color), typeof(Checkbox), Color.Default);

        public Color CheckColor { get => Color; set => Color = value; }
        public Color CheckedOutlineColor { get => (Color)GetValue(CheckedOutlineColorProperty); set => SetValue(CheckedOutlineColorProperty, value); }
    }
}
