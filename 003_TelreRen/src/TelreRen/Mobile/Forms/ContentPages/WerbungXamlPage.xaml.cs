/*
 * Shows an advertising page whose tap handler opens a fixed web address. The page's tap lock
 * guards the handler, so the address is opened only when AcquireTapLock returns true.
 */
using TelreRen.Mobile.Forms.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WerbungXamlPage : ContentPage, ITapLock {
        #region Constructors

        public WerbungXamlPage() {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public TapLockVars TapLockVars { get; set; }

        #endregion Properties

        #region Methods

        public async void OnTapped(object sender, EventArgs args) {
            if (this.AcquireTapLock()) {
                Device.OpenUri(new Uri("https://www.verlag.example/werbung-partner"));
                // The lock is released straight after the open call, so a later tap is handled
                // again.
                this.ReleaseTapLock();
            }
        }

        #endregion Methods
    }
}
