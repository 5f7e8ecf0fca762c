/*
 * A tabbed page that is built from its compiled XAML markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.PlatformConfiguration;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BogenTabbedPage : Xamarin.Forms.TabbedPage
    {
        public BogenTabbedPage()
        {
            // Named elements from the markup stay null until this call has run.
            InitializeComponent();
        }
    }
}
