/*
 * Code-behind for a Xamarin.Forms ViewCell whose layout comes entirely from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RTLThemaStatistikCellView : ViewCell
    {
        public RTLThemaStatistikCellView()
        {
            InitializeComponent();
        }
    }
}
