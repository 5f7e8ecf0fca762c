using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class FrageMasterMenu : ViewCell
    {
        /// <summary>
        /// List cell whose whole layout comes from the XAML file named in XamlFilePath.
        /// </summary>
        public FrageMasterMenu()
        {
            InitializeComponent();
        }
    }
}
