/*
 * A Xamarin.Forms view with a bindable Checked flag; the setter calls SetValue only when the new
 * value differs from the current one.
 */
using Xamarin.Forms;

namespace Messier16.Forms.Controls
{
    public class Checkbox : View
    {
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(Checkbox), false);

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { if (this.Checked != value) SetValue(CheckedProperty, value); }
        }

        /// <summary>
        /// CheckColor and StrokeColor are plain auto-properties, not bindable, so changing them
        /// raises no property-change notification.
        /// </summary>
        public Color CheckColor { get; set; }
        public Color StrokeColor { get; set; }

    }
}
