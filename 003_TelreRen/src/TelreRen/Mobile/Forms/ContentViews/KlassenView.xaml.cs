/*
 * Binds one Klasse to a tappable view. A tap toggles the class's selection only when the Schueler
 * singleton permits class changes and the class is selectable.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KlassenView : ContentView
    {
        private Klasse _klasse;

        public KlassenView(Klasse klasse)
        {
            InitializeComponent();
            _klasse = klasse;
            BindingContext = _klasse;
        }

        public void OnTapped(object sender, EventArgs args)
        {
            if (Schueler.Instance.DarfKlasseWechseln)
            {
                if (_klasse.IsSelectable)
                {
                    _klasse.Selected = !_klasse.Selected;
                    // Sent after the toggle, so subscribers read the new Selected value.
                    MessagingCenter.Send(this, "KlasseChanged");
                }
            }
        }
    }
}
