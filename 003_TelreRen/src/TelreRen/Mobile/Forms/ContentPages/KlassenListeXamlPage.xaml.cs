/*
 * Builds a page that looks up named class entries in the given KlassenListe and puts one
 * KlassenView per entry into fixed layout containers. The C, C1, CE, D, D1 and T views are added
 * only when the shared Schueler instance reports HatLizenzAB as false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelreRen.Mobile.Forms.ContentViews;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KlassenListeXamlPage : ContentPage
    {
        public bool ersterwerb { get; private set; }
        public KlassenListe klassen { get; private set; }

        public KlassenListeXamlPage(string title, KlassenListe klassen)
        {
            InitializeComponent();
            Title = title;
            // This value is copied from the list once, when the page is built.
            ersterwerb = klassen.ersterwerb;
            this.klassen = klassen;

            // Views are appended in call order, so each layout gets its views in the order of
            // these lines.
            LayoutKlasseB.Children.Add(new KlassenView(klassen.Find(k => k.Name == "B")));

            LayoutKlasseA.Children.Add(new KlassenView(klassen.Find(k => k.Name == "A")));
            LayoutKlasseA.Children.Add(new KlassenView(klassen.Find(k => k.Name == "A1")));
            LayoutKlasseA.Children.Add(new KlassenView(klassen.Find(k => k.Name == "A2")));
            LayoutKlasseA.Children.Add(new KlassenView(klassen.Find(k => k.Name == "AM")));

            // LayoutKlasseLT gets L here, and T after it only under the condition below.
            LayoutKlasseLT.Children.Add(new KlassenView(klassen.Find(k => k.Name == "L")));

            // The Mofa view is added only when the list holds a Mofa entry, and the list is
            // searched twice to do this.
            if (klassen.Find(k => k.Name == "Mofa") != null)
            {
                LayoutKlasseMofa.Children.Add(new KlassenView(klassen.Find(k => k.Name == "Mofa")));
            }

            // The flag is read once, in the constructor, so the page does not change if it changes
            // later.
            if (!Schueler.Instance.HatLizenzAB)
            {
                LayoutKlasseC.Children.Add(new KlassenView(klassen.Find(k => k.Name == "C")));
                LayoutKlasseC.Children.Add(new KlassenView(klassen.Find(k => k.Name == "C1")));
                LayoutKlasseC.Children.Add(new KlassenView(klassen.Find(k => k.Name == "CE")));

                LayoutKlasseD.Children.Add(new KlassenView(klassen.Find(k => k.Name == "D")));
                LayoutKlasseD.Children.Add(new KlassenView(klassen.Find(k => k.Name == "D1")));

                LayoutKlasseLT.Children.Add(new KlassenView(klassen.Find(k => k.Name == "T")));
            }
        }
    }
}
