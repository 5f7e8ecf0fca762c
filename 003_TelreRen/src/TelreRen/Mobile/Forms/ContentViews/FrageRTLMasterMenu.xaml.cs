using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class FrageRTLMasterMenu : ViewCell
    {
        /// <summary>
        /// Cell with a right-to-left layout that comes entirely from the XAML file named in
        /// XamlFilePath.
        /// </summary>
        public FrageRTLMasterMenu()
        {
            InitializeComponent();
        }
    }
}
