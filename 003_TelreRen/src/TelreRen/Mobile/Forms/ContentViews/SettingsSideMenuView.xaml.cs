/*
 * Code-behind for a side-menu content view built from its XAML markup.
 */
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class SettingsSideMenuView : ContentView
    {
        public SettingsSideMenuView()
        {
            InitializeComponent();
            // Bindings declared in the XAML read their values from Settings.Instance, not from a
            // view-specific model.
            BindingContext = Settings.Instance;
        }
    }
}
