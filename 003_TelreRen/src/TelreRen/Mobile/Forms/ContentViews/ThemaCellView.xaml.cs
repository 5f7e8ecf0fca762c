/*
 * A list cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemaCellView : ViewCell
    {
        public ThemaCellView()
        {
            // Creates the XAML-declared child views before the cell is used.
            InitializeComponent();
        }
    }
}
