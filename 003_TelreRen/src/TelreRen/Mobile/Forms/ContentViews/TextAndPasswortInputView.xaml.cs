/*
 * Code-behind for a labeled input view. The constructor loads the XAML, then picks a grid style
 * from the language of Schueler.Instance. Three properties read and write the label text, entry
 * text and entry placeholder directly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class TextAndPasswortInputView : ContentView
    {
        public TextAndPasswortInputView ()
        {
            InitializeComponent ();
            // Only the exact, case-sensitive value "AR" selects GridStyle2. A null instance, a
            // null or empty language, or any other code falls back to GridStyle0. This must follow
            // InitializeComponent, which loads those styles.
            if (Schueler.Instance?.Sprache != null && !string.IsNullOrEmpty(Schueler.Instance.Sprache) && Schueler.Instance.Sprache.Equals("AR"))
                Resources["languageGridStyle"] = Resources["GridStyle2"];
            else
            {
                Resources["languageGridStyle"] = Resources["GridStyle0"];
            }
        }

        public string LeftText
        {
            set {
                lefttextlabel.Text = value;
            }
            get
            {
                return lefttextlabel.Text;
            }
        }

        public string InputText
        {
            set
            {
                input.Text= value;
            }
            get
            {
                return input.Text;
            }
        }

        public string Inputplaceholder
        {
            set
            {
                input.Placeholder = value;
            }
            get
            {
                return input.Placeholder;
            }
        }
    }
}
