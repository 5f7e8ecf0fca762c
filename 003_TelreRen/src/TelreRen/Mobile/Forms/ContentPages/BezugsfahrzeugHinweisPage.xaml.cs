using System;
using System.Collections.Generic;
using TelreRen.Mobile.Forms.Controls;
using TelreRen.Mobile.Forms.Helpers;
using TelreRen.Mobile.Forms.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BezugsfahrzeugHinweisPage : ContentPage, ITapLock {
        public bool isRTL;

        public TapLockVars TapLockVars { get; set; }

        /// <summary>
        /// Builds the per-class part of the notice into KlassenTexte. That part comes after the
        /// three fixed intro labels and before the closing label declared in the XAML, since
        /// KlassenTexte sits between them there.
        /// </summary>
        public BezugsfahrzeugHinweisPage (List<Klasse> klassen)
        {
            InitializeComponent ();

            // Padding 20 indents the Mofa row and every hint row under their headings.
            StackLayout titleRow = new StackLayout () {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness (20, 0)
            };

            Label title = new Label () {
                Text = AppResources.BFHinweis4,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
            };
            // The colours are the primary text colour with alpha B0, for light and dark theme, so
            // these labels look slightly dimmer than the XAML labels.
            title.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource

            KlassenTexte.Children.Add(title);

            // The hint row is built in reverse for Arabic: the text is added first with
            // EndAndExpand and the dash last with End, so in a horizontal stack the dash lands at
            // the right edge and the text sits to its left.
            if ("AR".Equals(Schueler.Instance.Sprache)) {
                Label klasse = new Label() {
                    Text = AppResources.BFHinweisGMofa,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                };
                klasse.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                titleRow.Children.Add(klasse);
                Label detail1 = new Label() {
                    Text = "-",
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                };
                detail1.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                titleRow.Children.Add(detail1);
            }
            else {
                Label detail1 = new Label() {
                    Text = AppResources.BFHinweisGMofa,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                };
                detail1.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                titleRow.Children.Add(detail1);
            }

            KlassenTexte.Children.Add(titleRow);

            // Über diese Klassen sprechen wir:
            foreach (Klasse klasse in klassen) {
                // IsSelected is compared with 1, so only classes flagged exactly 1 get a heading
                // and a hint row; an empty list or one with none selected leaves just the title
                // and the Mofa row.
                if (klasse.IsSelected == 1) {
                    Label name = new Label() {
                        Text = string.Format(AppResources.BFHinweis5, klasse.Name),
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                    };
                    name.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                    KlassenTexte.Children.Add(name);
                    // A class name not listed in the switch keeps this empty string, so it still
                    // gets a heading and a dash with no hint text beside it.
                    string detailText = "";
                    switch (klasse.Name) {
                        case "A":
                        case "A1":
                        case "A2":
                            detailText = AppResources.BFHinweisAA2A1;
                            break;
                        case "Mofa":
                            detailText = AppResources.BFHinweisGMofa;
                            break;
                        case "AM":
                            detailText = AppResources.BFHinweisAM;
                            break;
                        case "T":
                            detailText = AppResources.BFHinweisT;
                            break;
                        case "L":
                            detailText = AppResources.BFHinweisL;
                            break;
                        case "C":
                        case "CE":
                        case "D":
                            detailText = AppResources.BFHinweisCCED;
                            break;
                        case "B":
                        case "C1":
                        case "D1":
                            detailText = AppResources.BFHinweisBC1D1;
                            break;
                    }
                    // Each selected class gets its own horizontal row so the dash and the hint
                    // text stay on one line.
                    StackLayout temp = new StackLayout() {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(20, 0)
                    };
                    if ("AR".Equals(Schueler.Instance.Sprache)) {
                        Label detail1 = new Label() {
                            Text = detailText,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                        };
                        detail1.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                        temp.Children.Add(detail1);
                        Label detail2 = new Label() {
                            Text = "-",
                            HorizontalOptions = LayoutOptions.End,
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                        };
                        detail2.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                        temp.Children.Add(detail2);
                    }
                    else {
                        Label argh = new Label() {
                            Text = "-",
                            HorizontalOptions = LayoutOptions.Start,
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                        };
                        argh.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                        temp.Children.Add(argh);
                        Label detail = new Label() {
                            Text = detailText,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof (Label))
                        };
                        detail.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#B0000000"), Color.FromHex("#B0FFFFFF")); // VERY hacky, we don't have access to the .Resources collection and hence can't use a resource
                        temp.Children.Add(detail);
                    }
                    KlassenTexte.Children.Add(temp);
                }
            }
        }

        public async void OnWeiterButtonClicked (object sender, EventArgs args)
        {
            // The tap lock makes a second tap while the modal is closing do nothing, so
            // PopModalAsync is not called twice for one page.
            if (this.AcquireTapLock()) {
                // The setting stores the inverse of the checkbox: a checked box means the notice
                // is not shown again. It is written before the pop so the choice is saved even if
                // the page is gone when the await returns.
                Helpers.Settings.Instance.ShowBezugsfahrzeugHinweis = !checkbox.IsChecked;
                await Navigation.PopModalAsync ();
                // The lock is released only after the pop completes; if PopModalAsync throws, it
                // stays held and later taps on this page are ignored.
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Tapping anywhere in the row, including the label, toggles the checkbox, so the whole row
        /// works as the hit area.
        /// </summary>
        void OnHinweisTextTapped (object sender, EventArgs args)
        {
            // Toggle the checkbox
            checkbox.IsChecked = !checkbox.IsChecked;
        }
    }
}
