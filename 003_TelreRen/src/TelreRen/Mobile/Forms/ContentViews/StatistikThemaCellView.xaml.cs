/*
 * Code-behind for a content view whose XAML is compiled ahead of time; the constructor only builds
 * the markup's element tree.
 */
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class StatistikThemaCellView : Xamarin.Forms.ContentView
    {
        public StatistikThemaCellView()
        {
            InitializeComponent ();
        }
    }
}
