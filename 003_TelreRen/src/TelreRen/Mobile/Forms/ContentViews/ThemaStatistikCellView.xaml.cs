/*
 * A list cell whose layout comes entirely from its XAML, loaded by InitializeComponent on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemaStatistikCellView : ViewCell
    {
        public ThemaStatistikCellView()
        {
            InitializeComponent();
        }
    }
}
