/*
 * A two-label content view that passes LeftText and RightText straight through to its labels and
 * raises OnClicked, if set, from the tap handler OnTapped. Only the three-argument constructor
 * sets the texts and handler and then picks the grid styles from the current Schueler language, so
 * the parameterless constructor leaves those styles as the XAML defines them.
 */
using System;

using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class LeftTextAndRightTextView : ContentView
    {
        public event EventHandler OnClicked;

        public void OnTapped(object sender, EventArgs args)
        {
            // With no handler set, the tap is silently ignored.
            if (OnClicked != null)
            {
                OnClicked(sender, args);
            }
        }

        public LeftTextAndRightTextView()
        {
            InitializeComponent();
        }

        public LeftTextAndRightTextView(string leftText, string rightText, EventHandler OnClicked = null)
        {
            InitializeComponent();

            LeftText = leftText;
            RightText = rightText;

            // Assignment replaces any handler already attached, and passing null leaves none.
            this.OnClicked = OnClicked;
            TranslateFingerprintComponents();
        }

        /// <summary>
        /// The label is the only storage, so reads return whatever the label currently shows.
        /// </summary>
        public string LeftText
        {
            get
            {
                return lefttextlabel.Text;
            }
            set
            {
                lefttextlabel.Text = value;
            }
        }

        public string RightText
        {
            get
            {
                return righttextlabel.Text;
            }
            set
            {
                righttextlabel.Text = value;
            }
        }

        void TranslateFingerprintComponents()
        {
            // A null Schueler instance, an empty language or any code other than "AR" takes the
            // default mapping below.
            if (Schueler.Instance != null && !string.IsNullOrEmpty(Schueler.Instance.Sprache) && Schueler.Instance.Sprache.Equals("AR"))
            {
                // For "AR" the left and right grid styles are cross-assigned, so each side's text
                // gets the opposite side's style.
                Resources["languagerightStyle"] = Resources["GridLeftStyle"];
                Resources["languageleftStyle"] = Resources["GridRightStyle"];
            }
            else
            {
                Resources["languagerightStyle"] = Resources["GridRightStyle"];
                Resources["languageleftStyle"] = Resources["GridLeftStyle"];
            }
        }
    }
}
