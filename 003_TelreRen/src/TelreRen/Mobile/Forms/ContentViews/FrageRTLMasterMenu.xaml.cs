using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class FrageRTLMasterMenu : ViewCell
    {
        /// <summary>
        /// Cell with a right-to-left layout that comes entirely from its XAML file.
        /// </summary>
        public FrageRTLMasterMenu()
        {
            InitializeComponent();
        }
    }
}
