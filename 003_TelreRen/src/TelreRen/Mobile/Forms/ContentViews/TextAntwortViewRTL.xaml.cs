/*
 * Code-behind for a XAML-compiled StackLayout whose constructor loads its markup; binding-context
 * changes only reach the base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextAntwortViewRTL : StackLayout
    {
        public TextAntwortViewRTL()
        {
            // Builds the child views declared in the compiled XAML.
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
