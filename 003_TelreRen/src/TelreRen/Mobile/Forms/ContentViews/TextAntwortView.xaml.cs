/*
 * Stack layout whose child views come from its compiled XAML markup, built when the constructor
 * runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextAntwortView : StackLayout
    {
        public TextAntwortView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds nothing yet; only the base behaviour runs.
        /// </summary>
        protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
		}
	}
}
