/*
 * A tappable row with left and right text labels, driven by MR.Gestures events. Finger down tints
 * MainGrid amber and finger up clears it, and a tap raises OnClicked with the sender and null
 * event args.
 */
using System;

using Xamarin.Forms;

using Acr.UserDialogs;

using MR.Gestures;

using Plugin.Connectivity;


namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class LeftTextAndRightTextWithArrowView : Xamarin.Forms.ContentView
    {
        public LeftTextAndRightTextWithArrowView ()
		{
            InitializeComponent();
		}

        string lefttext;
        /// <summary>
        /// The setter copies the value to the backing field and to leftTextLabel, and the getter
        /// reads the field.
        /// </summary>
        public string LeftText
        {
            get
            {
                return lefttext;
            }
            set
            {
                lefttext = value;
                leftTextLabel.Text = value;
            }
        }

        string righttext;
        public string RightText
        {
            get
            {
                // Unlike LeftText, this reads the label rather than the righttext field.
                return rightTextLabel.Text;
            }
            set
            {
                righttext = value;
                rightTextLabel.Text = value;
            }
        }

        void FingerDown(object sender, DownUpEventArgs e)
        {
            // Pressed highlight; FingerUp resets it to transparent.
            MainGrid.BackgroundColor = Color.FromRgb(254, 188, 36);
        }

        void FingerUp(object sender, DownUpEventArgs e)
        {
            MainGrid.BackgroundColor = Color.Transparent;
        }

        void ONTAPPED(object sender, TapEventArgs e)
        {
            // Null is passed in place of event args, so handlers must not read them.
            OnClicked(sender, null);
        }
        public event EventHandler OnClicked;
        async void OnTapped(object sender, EventArgs args)
        {
        }
    }
}
