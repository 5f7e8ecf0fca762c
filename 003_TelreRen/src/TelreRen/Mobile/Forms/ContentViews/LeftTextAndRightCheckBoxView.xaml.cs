/*
 * A row pairing a text label with a check icon. It is highlighted while a finger is down and
 * reports taps through OnClicked. Selected and LeftText pass straight through to the icon's
 * visibility and the label's text, so the view keeps no state of its own.
 */
using System;
using MR.Gestures;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public partial class LeftTextAndRightCheckBoxView : ContentView
    {
        public event EventHandler OnClicked;

        public LeftTextAndRightCheckBoxView()
        {
            InitializeComponent();
        }

        void FingerDown(object sender, DownUpEventArgs e) => MainGrid.BackgroundColor = Color.FromRgb(254, 188, 36);

        void FingerUp(object sender, DownUpEventArgs e) => MainGrid.BackgroundColor = Color.Transparent;

        void OnPinched(object sender, PinchEventArgs e) => MainGrid.BackgroundColor = Color.Transparent;

        /// <summary>
        /// The event args are passed as null, so handlers must not read them.
        /// </summary>
        void ONTAPPED(object sender, TapEventArgs e) => OnClicked?.Invoke(sender, null);

        public bool Selected
        { 
            get { return icon.IsVisible; }
            set { icon.IsVisible = value;  }
        }

        public string LeftText
        { 
            get { return leftTextLabel.Text; }
            set { leftTextLabel.Text = value; }
        }
    }
}
