/*
 * Code-behind for a XAML page compiled at build time; the constructor only loads the markup, and
 * the page keeps tap-lock state.
 */
using Acr.UserDialogs;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Services;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZugangsdatenPage : ContentPage, ITapLock
    {
        public ZugangsdatenPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TapLockVars is a struct, so to change Locked, callers copy the value, edit it and assign
        /// it back.
        /// </summary>
        public TapLockVars TapLockVars { get; set; }
    }
}
