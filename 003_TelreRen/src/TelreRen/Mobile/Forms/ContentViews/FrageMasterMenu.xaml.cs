using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class FrageMasterMenu : ViewCell
    {
        /// <summary>
        /// List cell whose whole layout comes from its XAML file.
        /// </summary>
        public FrageMasterMenu()
        {
            InitializeComponent();
        }
    }
}
