/*
 * Shows the app's version and build, fetched from the platform's IAppVersion service through
 * DependencyService, in the Version label as "Version: <version> (<build>)".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public partial class ImpressumXamlPage : ContentPage
    {
        public ImpressumXamlPage()
        {
            InitializeComponent();
            var version = DependencyService.Get<IAppVersion>().GetVersion();
            var build = DependencyService.Get<IAppVersion>().GetBuild();
            Version.Text = String.Format("Version: {0} ({1})",version,build);
        }
    }
}
