using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxView : ToggleBase
    {
        /// <summary>
        /// Loads the XAML, which shows the empty box image and swaps in the full one through a
        /// trigger while IsToggled is true.
        /// </summary>
        public CheckBoxView()
        {
            InitializeComponent();
        }
    }
}
