/*
 * A Xamarin.Forms list cell whose views are built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RTLThemaCellView : ViewCell
    {
        public RTLThemaCellView()
        {
            // Creates the views declared in the XAML; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
