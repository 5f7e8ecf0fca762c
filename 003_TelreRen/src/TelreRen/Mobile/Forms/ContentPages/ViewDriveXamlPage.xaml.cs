/*
 * Page showing one web address in its XAML WebView; the URL is set after InitializeComponent,
 * which creates that control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using TelreRen.Mobile.Forms.ViewDrive;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewDriveXamlPage : ContentPage
    {
        public ViewDriveXamlPage(string url)
        {
            InitializeComponent();

            WebView.Source = url;
        }
    }
}
