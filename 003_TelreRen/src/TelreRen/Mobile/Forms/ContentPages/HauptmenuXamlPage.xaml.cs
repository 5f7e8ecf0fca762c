/*
 * Runs the main menu. Each button handler takes a tap lock and checks that the student has at
 * least one class selected. If new files are pending it shows the download hint; otherwise it
 * loads the data, pushes the matching page and then releases the lock. Every time the page appears
 * it sets the Lernkartei button's visibility and runs a chain of startup checks: login or
 * registration, a one-time video hint, the promotion page, a catalogue change and a sync reminder.
 * Two MessagingCenter subscriptions made in the constructor relabel the buttons when the language
 * changes and open an exam evaluation on request. Dialogs and navigation wait in a 100 ms polling
 * loop while Settings.Instance.isSleeping is set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using System.Linq;
using TelreRen.Mobile.Forms.Resx;
using TelreRen.Mobile.Forms.Helpers;
using Plugin.StoreReview;
using Plugin.StoreReview.Abstractions;

namespace TelreRen.Mobile.Forms.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HauptmenuXamlPage : ContentPage, ITapLock
    {
        /// <summary>
        /// State used by AcquireTapLock and ReleaseTapLock. Every handler below takes the lock
        /// first and releases it on each exit path, so a second tap during an await does nothing
        /// instead of pushing the same page twice.
        /// </summary>
        public TapLockVars TapLockVars { get; set; }

        public HauptmenuXamlPage()
        {
            InitializeComponent();
            // On iOS the back button of a pushed page shows the previous page's title, so this
            // page's title is set to the back-button text. Tablet and desktop idioms also get the
            // larger logo file.
            if (Device.RuntimePlatform == "iOS")
            {
                this.Title = AppResources.BackButton;
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    this.cl360image.Source = ImageSource.FromFile("cl360_logo_gross.png");
                }

                if (Device.Idiom == TargetIdiom.Desktop)
                {
                    this.cl360image.Source = ImageSource.FromFile("cl360_logo_gross.png");
                }
            }
            // The language-change message comes from App and only resets the visible labels; the
            // handler does not rebuild the page.
            MessagingCenter.Subscribe<App>(this, "LanguageChanged", (sender) => { OnSpracheChanged(); });
            // Rebuilds an evaluation either for a question sheet (Bogen), looked up by sheet
            // number, class and first-licence flag, or for a stored exam looked up by its id. It
            // then closes the current modal and pushes the details page.
            MessagingCenter.Subscribe<ShowAuswertungMessage>(this, "ShowPruefungsAuswertung", async (sender) =>
            {
                PruefungsSimulation sim;
                if (sender.IstBogen)
                {
                    sim = await PruefungsSimulation.AuswertenBogenAsync((await DBController.GetBogenStatusForNummer(sender.BogenNr, sender.KlasseId, sender.Ersterwerb)));
                }
                else
                {
                    sim = await PruefungsSimulation.AuswertenAsync(await DBController.GetPruefungByIDAsync(sender.PruefungId));
                }
                // The page is built before the sleep wait, so loading happens while the app may be
                // in the background; only the UI steps below wait for it to wake up.
                var detailsPage = new PruefungssimulationDetailsXamlPage(sim, true, true);
                while (Settings.Instance.isSleeping) await Task.Delay(100);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // The empty catch swallows the failure when no modal page is on the stack, so the
                // details page is still pushed in that case.
                try
                {
                    await this.Navigation.PopModalAsync();
                }
                catch { }
                await this.Navigation.PushAsync(detailsPage);
            });
        }

        /// <summary>
        /// Returns true when at least one class is selected. Otherwise it shows a notice, pushes
        /// the class selection tabs and returns false, and every caller then releases its tap lock
        /// and stops.
        /// </summary>
        public async Task<bool> checkSchuelerHatKlassen()
        {
            if (await DBController.GetAnzSelectedClassesAsync() == 0)
            {
                while (Settings.Instance.isSleeping) await Task.Delay(100);
                await UserDialogs.Instance.AlertAsync(AppResources.noClass2, AppResources.noClass1);
                UserDialogs.Instance.ShowLoading(AppResources.LadeKlassen);
                Klasse klasseCurrentSituation = new Klasse();
                KlassenListe ersterwerbKlassen = (await klasseCurrentSituation.GetErsterwerbKlassen(Schueler.Instance.Modus));
                KlassenListe erweiterungsklassen = (await klasseCurrentSituation.GetErweiterungKlassen(Schueler.Instance.Modus));
                // With this licence flag only B, classes starting with "A", L and (for first
                // licences only) Mofa stay in the lists. RemoveAll drops every entry that matches
                // none of these names.
                if (Schueler.Instance.HatLizenzAB == true)
                {
                    ersterwerbKlassen.RemoveAll(x => x.Name != "B" && !x.Name.StartsWith("A") && x.Name != "Mofa" && x.Name != "L");
                    erweiterungsklassen.RemoveAll(x => x.Name != "B" && !x.Name.StartsWith("A") && x.Name != "L");
                }
                // The two lists are marked so the selection page can tell first-licence classes
                // from extension classes.
                ersterwerbKlassen.ersterwerb = true;
                erweiterungsklassen.ersterwerb = false;
                ersterwerbKlassen.ToggleKlassen();
                erweiterungsklassen.ToggleKlassen();
                KlassenListeXamlPage ersterwerb = new KlassenListeXamlPage(AppResources.Ersterwerb, ersterwerbKlassen);
                KlassenListeXamlPage erweiterung = new KlassenListeXamlPage(AppResources.Erweiterung, erweiterungsklassen);
                KlassenauswahlXamlPage klassenauswahlXamlPage = new KlassenauswahlXamlPage(ersterwerbKlassen, erweiterungsklassen);
                // The order of the children matters: index 0 is the first-licence tab and index 1
                // the extension tab, because Modus is used as the index below. A Modus other than
                // 0 or 1 would be out of range here.
                klassenauswahlXamlPage.Children.Add(ersterwerb);
                klassenauswahlXamlPage.Children.Add(erweiterung);
                klassenauswahlXamlPage.CurrentPage = klassenauswahlXamlPage.Children[Schueler.Instance.Modus];
                await Navigation.PushAsync(klassenauswahlXamlPage);
                UserDialogs.Instance.HideLoading();
                // Returning false after pushing the selection page makes the calling handler stop,
                // so the student must pick a class and tap again.
                return false;
            }
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The Lernkartei button is only shown when a licence exists and the student owns the
            // Lernkartei feature; the check runs on every appearance, so a change made on another
            // page is picked up on return.
            if (Schueler.Instance.Lizenz != null && Schueler.Instance.HatLernkartei)
            {
                LernkarteiButton.IsVisible = true;
            }
            else LernkarteiButton.IsVisible = false;
            // Tests is async void and not awaited, so OnAppearing returns at once. It runs again
            // each time the page appears, including after a pushed page is popped, and settings
            // flags keep its one-time notices from repeating.
            Tests();
        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();

        }

        /// <summary>
        /// The confirm dialog's OK button means register and Cancel means log in. Both branches
        /// push a page, so any dismissal leads to one of the two.
        /// </summary>
        async void RegisterOrLogin()
        {
            var conconf = new ConfirmConfig()
            {
                Title = AppResources.AccountNeeded1,
                Message = AppResources.AccountNeeded2,
                OkText = AppResources.Registrieren,
                CancelText = AppResources.Login
            };
            while (Settings.Instance.isSleeping) await Task.Delay(100);
            if (await UserDialogs.Instance.ConfirmAsync(conconf))
            {
                var registierenXamlPage = new RegistrierenXamlPage();
                await Navigation.PushAsync(registierenXamlPage);
            }
            else
            {
                var registierenXamlPage = new ZugangsdatenPage();
                await Navigation.PushAsync(registierenXamlPage);
            }
        }
        /// <summary>
        /// On iOS only the login path is offered: a plain alert is shown and the login page is
        /// pushed whatever the user does.
        /// </summary>
        async void RegisterOrLoginIOS()
        {
            var conconf = new AlertConfig()
            {
                Title = AppResources.AccountNeeded1,
                Message = AppResources.AccountNeeded2,
                OkText = AppResources.Login,
            };
            while (Settings.Instance.isSleeping) await Task.Delay(100);
            await UserDialogs.Instance.AlertAsync(conconf);
            var zugangsdatenPage = new ZugangsdatenPage();
            await Navigation.PushAsync(zugangsdatenPage);
        }
        public async void OnLernenNachThemenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {   
                // Every content handler repeats this sequence: class check first, then pending
                // files, then the actual page. The lock is released in both the early return and
                // the normal path.
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                // While new files are pending, no content page opens; the tap only shows the
                // download hint, and the user has to tap again after downloading.
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    UserDialogs.Instance.ShowLoading(AppResources.LadeThemen);
                    // Loads all topic groups with the "FilterAlleFragen" filter. The last
                    // constructor argument false distinguishes this from the error-points view,
                    // which passes true.
                    var themenGruppen = await ThemenGruppenList.GetThemenGruppen("FilterAlleFragen");
                    LernenNachThemenXamlPage lernenNachThemenXamlPage = new LernenNachThemenXamlPage(themenGruppen, null, null, "FilterAlleFragen", false);
                    await Navigation.PushAsync(lernenNachThemenXamlPage);
                    UserDialogs.Instance.HideLoading();
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnUnterrichtsvideosButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                // Opens an external address in the system browser; no class check or download
                // check applies here.
                Device.OpenUri(new System.Uri("https://www.lernportal.example/video-tutorials"));
                this.ReleaseTapLock();
            }
        }
        public async void OnLernkarteiButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {                    
                    LernkarteiXamlPage lernkarteiXamlPage = new LernkarteiXamlPage(true);
                    await Navigation.PushAsync(lernkarteiXamlPage);
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnPruefungButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    // Computes topic progress as a percentage of correctly answered questions. For
                    // example, 442 correct out of 1000 gives 44.2, which Math.Ceiling turns into
                    // 45. A Schwellwert of 50 would then block the exam and show the alert with
                    // the rounded value 44.
                    double anzFragen = await DBController.GetAnzahlFragenInThemen();
                    double richtigeAntworten = await DBController.GetAnzahlRichtigeAntwortenInThemen();
                    double fortschrittThemen = (double)richtigeAntworten / (double)anzFragen * 100;
                    int schwellwert = (int)Math.Ceiling(fortschrittThemen);
                    // The threshold is skipped entirely in Fahrschulmodus, so the exam always
                    // opens there.
                    if (Schueler.Instance.Schwellwert > schwellwert && !Settings.Instance.Fahrschulmodus)
                    {
                        while (Settings.Instance.isSleeping) await Task.Delay(100);
                        await UserDialogs.Instance.AlertAsync(new AlertConfig() { Title = AppResources.PruefungSchwellwert1, Message = string.Format(AppResources.PruefungSchwellwert2, Schueler.Instance.Schwellwert, fortschrittThemen.ToString("N0")) });
                    }
                    else
                    {
                        // Creates a new exam simulation and sets it on the master-detail page
                        // before the detail and master parts are initialised, since both are built
                        // from it. The page is pushed modally, and the vehicle hint, if enabled,
                        // is pushed as a second modal on top using the simulation's classes.
                        UserDialogs.Instance.ShowLoading(AppResources.ErstellePruefung);
                        SimulationMasterDetailPage masterDet = new SimulationMasterDetailPage();
                        masterDet.PruefungsSimulation = await PruefungsSimulation.CreateAsync();
                        masterDet.InitDetailPage();
                        masterDet.InitMasterPage();
                        await Navigation.PushModalAsync(masterDet);
                        if (Settings.Instance.ShowBezugsfahrzeugHinweis)
                        {
                            var bfzHinweisPage = new BezugsfahrzeugHinweisPage(masterDet.PruefungsSimulation.Klassen);
                            await Navigation.PushModalAsync(bfzHinweisPage);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnLernenNachBogenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    UserDialogs.Instance.ShowLoading(AppResources.ErstelleBogen);
                    BogenTabbedPage tabbedPage = new BogenTabbedPage();
                    // Builds one tab per selected class, titled with the class name; "Grundstoff"
                    // never gets its own tab. If no class besides it is selected the tabbed page
                    // is pushed with no children.
                    List<Klasse> klassen = await DBController.GetKlassenAsync(false, false);
                    foreach (var klasse in klassen)
                    {
                        if (klasse.Selected && !klasse.Name.Equals("Grundstoff"))
                        {
                            var newPage = new BogenUebersichtXamlPage(await DBController.GetBogenStatusForKlasseId(klasse.ID));
                            newPage.Title = klasse.Name;
                            tabbedPage.Children.Add(newPage);
                        }
                    }
                    await Navigation.PushAsync(tabbedPage);
                    UserDialogs.Instance.HideLoading();
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnLernenNachFehlerpunktenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    UserDialogs.Instance.ShowLoading(AppResources.LadeThemen);
                    // Same flow as the topic view, but the groups come from the error-points query
                    // and the page is told so with true.
                    var themenGruppen = await ThemenGruppenList.GetFehlerpunkteThemenGruppen("FilterAlleFragen");
                    LernenNachThemenXamlPage lernenNachThemenXamlPage = new LernenNachThemenXamlPage(themenGruppen, null, null, "FilterAlleFragen", true);
                    await Navigation.PushAsync(lernenNachThemenXamlPage);
                    UserDialogs.Instance.HideLoading();
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnStatistikButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    UserDialogs.Instance.ShowLoading(AppResources.LadeStatistik);
                    // Statistics are computed before the page is created, while the loading
                    // indicator is shown.
                    StatistikXamlPage statistikXamlPage = new StatistikXamlPage(await Statistiken.CreateAsync());
                    await Navigation.PushAsync(statistikXamlPage);
                    UserDialogs.Instance.HideLoading();
                }
                this.ReleaseTapLock();
            }
        }
        public async void OnFragenFilterButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                if (!await checkSchuelerHatKlassen()) { this.ReleaseTapLock(); return; }
                if (Settings.NewFilesAvailable)
                {
                    await CheckFilesDownload();
                }
                else
                {
                    FragenFilterXamlPage fragenFilterXamlPage = new FragenFilterXamlPage();
                    await Navigation.PushAsync(fragenFilterXamlPage);
                }
                this.ReleaseTapLock();
            }
        }
        /// <summary>
        /// Settings does not require a selected class or downloaded files. It only decides whether
        /// the catalogue switch option is offered.
        /// </summary>
        public async void OnEinstellungenButtonClicked(object sender, EventArgs args)
        {
            if (this.AcquireTapLock())
            {
                bool showKatalogWechsel = false;
                List<Version> versionen = await DBController.GetVersionen();
                // The switch option is considered only when more than one catalogue version
                // exists. It is offered from one month before the newest version becomes valid
                // until the oldest version expires. For example, with the newest valid from the
                // first of a month and the oldest valid until the end of that month, the window
                // covers those two months.
                if (versionen.Count > 1)
                {
                    int minVersion = await DBController.GetMinVersion();
                    int maxVersion = await DBController.GetMaxVersion();

                    Version minimum = versionen.Find(x => x.VersionsNr == minVersion);
                    Version maximum = versionen.Find(x => x.VersionsNr == maxVersion);
                    DateTime gueltigBis = minimum.gueltigBis;
                    DateTime vormonat = maximum.gueltigAb;

                    if (DateTime.Now > vormonat.AddMonths(-1) && DateTime.Now < gueltigBis)
                    {
                        showKatalogWechsel = true;
                }
                }
                EinstellungenXamlPage einstellungenXamlPage = new EinstellungenXamlPage(showKatalogWechsel);
                await Navigation.PushAsync(einstellungenXamlPage);
                this.ReleaseTapLock();
            }
        }
        /// <summary>
        /// Reassigns each label from AppResources after the resource culture has changed; the
        /// Lernkartei button's text is updated even while it is hidden.
        /// </summary>
        void OnSpracheChanged()
        {
            this.Title = AppResources.BackButton;
            LernenNachThemenButton.Text = AppResources.LernenNachThemen;
            LernkarteiButton.Text = AppResources.Lernkartei;
            PruefungssimulationButton.Text = AppResources.Prüfungssimulation;
            FragenfilterButton.Text = AppResources.Fragenfilter;
            StatistikButton.Text = AppResources.Statistik;
            EinstellungenButton.Text = AppResources.Einstellungen;
            LernenNachBogenButton.Text = AppResources.LernenNachBogen;
            LernenNachFehlerpunktenButton.Text = AppResources.LernenNachFehlerpunkten;
        }
        /// <summary>
        /// The download hint itself lives in DownloadHelper; this page only awaits it and then
        /// releases its lock in the caller.
        /// </summary>
        async Task CheckFilesDownload()
        {
            DownloadHelper dh = new DownloadHelper();
            await dh.ShowDownloadHinweis();
        }
        async void CheckLastSync()
        {
            // dd counts days relative to the sync deadline. With NoOfDaysToSyncAfter 30 and a last
            // sync 27 days ago, dd is -3 and the reminder names 3 remaining days. From 30 days on,
            // dd is at least 0 and sync is required. Anything earlier than 4 days before the
            // deadline falls through to the licence-age check.
            var tsd = DateTime.Now - Schueler.Instance.LastSyncedDate;
            int dd = tsd.Days - (int)Settings.Instance.NoOfDaysToSyncAfter;
            while (Settings.Instance.isSleeping) await Task.Delay(100);
            if (dd >= -4 && dd < 0)
            {
                var conconf = new AlertConfig()
                {
                    Title = AppResources.SyncNeeded1,
                    Message = string.Format(AppResources.SyncDays, Math.Abs(dd))
                };
                await UserDialogs.Instance.AlertAsync(conconf);
            }
            else
            {
                if (dd >= 0)
                {
                    // The action pushes the sync page and then inserts a settings page beneath it,
                    // so going back from sync lands in settings rather than on the menu. The alert
                    // is not awaited.
                    var actconf = new AlertConfig()
                    {
                        Title = AppResources.SyncNeeded2,
                        Message = AppResources.SyncNeeded3,
                        OnAction = async () =>
                        {
                            var synchronisationXamlPage = new SynchronisationXamlPage();
                            await Navigation.PushAsync(synchronisationXamlPage);
                            this.Navigation.InsertPageBefore(new EinstellungenXamlPage(false), synchronisationXamlPage);
                        }
                    };
                    UserDialogs.Instance.Alert(actconf);
                }
                else
                {
                    // Only licences registered before the fixed cutoff get this prompt, and only
                    // while the database has no e-teacher videos. Once a sync has loaded them the
                    // list is non-empty and the prompt stops.
                    if (Schueler.Instance.LizenzRegistriertAm < new DateTime(2020,7,1))
                    {
                        //Schüler hat die Vollversion schon etwas länger und soll jetzt synchronisieren wg neuer Version/Funktionen
                        var eTeacherVideos = await DBController.GetETeacherVideos();
                        if (eTeacherVideos.Count == 0)
                        {
                            var actconf = new AlertConfig()
                            {
                                Title = AppResources.SyncNeeded2,
                                Message = AppResources.SyncNeeded3,
                                OnAction = async () =>
                                {
                                    var synchronisationXamlPage = new SynchronisationXamlPage();
                                    await Navigation.PushAsync(synchronisationXamlPage);
                                    this.Navigation.InsertPageBefore(new EinstellungenXamlPage(false), synchronisationXamlPage);
                                }
                            };
                            UserDialogs.Instance.Alert(actconf);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Acts only when several catalogue versions exist, the student is still on the oldest one
        /// and the notice flag is set. Past the old catalogue's end date the change is forced after
        /// an alert. In the month before the new one starts, the user is asked instead.
        /// </summary>
        async Task CheckKatalogWechsel()
        {
            while (Settings.Instance.isSleeping) await Task.Delay(100);
            //prüfen Anzahl der Kataloge
            List<Version> versionen = await DBController.GetVersionen();
            int minVersion = await DBController.GetMinVersion();
            if (versionen.Count > 1 && Schueler.Instance.VersionId == minVersion && Settings.Instance.ShowNewKatalogAvailable)
            {
                int maxVersion = await DBController.GetMaxVersion();

                Version minimum = versionen.Find(x => x.VersionsNr == minVersion);
                Version maximum = versionen.Find(x => x.VersionsNr == maxVersion);
                DateTime gueltigBis = minimum.gueltigBis;
                // Unlike the settings handler, the one-month shift is applied here already, so the
                // comparison below uses the date directly.
                DateTime vormonat = maximum.gueltigAb.AddMonths(-1);

                if (DateTime.Now > gueltigBis)
                {
                    var confcon = new AlertConfig()
                    {
                        Title = AppResources.NewKatalog1,
                        Message = AppResources.NewKatalog3,
                    };
                    while (Settings.Instance.isSleeping) await Task.Delay(100);
                    await UserDialogs.Instance.AlertAsync(confcon);
                    await Sync.ChangeKatalog(maxVersion);
                }
                else
                {
                    if (DateTime.Now > vormonat)
                    {
                        var conconf = new ConfirmConfig()
                        {
                            Title = AppResources.NewKatalog1,
                            Message = AppResources.NewKatalog2,
                            OkText = AppResources.Yes,
                            CancelText = AppResources.No,
                        };
                        while (Settings.Instance.isSleeping) await Task.Delay(100);
                        if (await UserDialogs.Instance.ConfirmAsync(conconf))
                        {
                            await Sync.ChangeKatalog(maxVersion);
                        }
                    }
                }
                // The flag is cleared whenever the outer condition held, even if neither date
                // branch fired or the user declined, so the notice is not shown again on later
                // appearances.
                Settings.Instance.ShowNewKatalogAvailable = false;
            }
        }

        async void Tests()
        {
            bool bigWerbung = false;
                  // An empty email, an unregistered student, or a resumed app in Fahrschulmodus
                  // sends the user to login or registration and skips all the other checks for
                  // this appearance.
                  if (string.IsNullOrEmpty(Schueler.Instance.email) || Schueler.Instance.Registriert < 1 || (Settings.Instance.Fahrschulmodus == true && Settings.Instance.resumed == true))
            {
                //Wenn App im Fahrschulmodus neu aufgerufen wird (d.h. nicht gleich als letzte App geöffnet war) 
                //dann nochmal anmelden / registrieren
                if (Device.RuntimePlatform == "iOS")
                {
                    RegisterOrLoginIOS();
                }
                else
                {
                    RegisterOrLogin();
                }
                return;
            }
            // The hint is shown once; its flag is cleared only after the alert has been dismissed.
            if (Settings.Instance.ShowVideosHinweisOnFirstUse)
            {
                var videoInfoText = new AlertConfig() { Title = "Neu: Video-Tutorials", Message = "Ab sofort zeigen coole kurze INFO-VIDEOS, wie's geht:\n\nRegistrierung >> Anmeldung >> Passwort vergessen >> Sprachauswahl >> Klassenwahl >> Lernkartei >> Fragenfilter >> Prüfungssimulation - Alles drin!\nGanz rechts über das \"?\" oder im SYLEVEX YouTube-Kanal.\n\nFür die Wiedergabe der Videos wird eine WLAN-Verbindung empfohlen!" };
                await UserDialogs.Instance.AlertAsync(videoInfoText);
                Settings.Instance.ShowVideosHinweisOnFirstUse = false;                
            }            
            //Einblendungen
            List<Klasse> klassen = (await DBController.GetKlassenAsync(false,false)).FindAll(x => x.Selected == true && (x.Name.StartsWith("A") || x.Name == "Mofa"));
            if (Schueler.Instance.EinblendungAktiv == true && klassen != null && klassen.Any())
            {
                Statistiken statistiken = await Statistiken.CreateAsync();
                // Three flags each stand for a moment when the promotion page may appear: first
                // use, Lernkartei progress above 50 percent, and exam progress above 99 percent.
                // Each flag is cleared when its moment is reached, and any reached moment sets
                // bigWerbung. For example, with all flags set, 60 percent Lernkartei and 80
                // percent exam progress, the first two flags are cleared, the page shows, and only
                // the exam flag remains for later.
                if (Settings.Instance.ShowWerbungOnFirstUse && Settings.Instance.ShowWerbungOnLernstand && Settings.Instance.ShowWerbungOnPruefung)
                {
                    Settings.Instance.ShowWerbungOnFirstUse = false;                    
                    if (statistiken.FortschrittLernkartei.Prozent > 50)
                    {
                        Settings.Instance.ShowWerbungOnLernstand = false;
                    }
                    if (statistiken.FortschrittPruefungen.Prozent > 99)
                    {
                        Settings.Instance.ShowWerbungOnPruefung = false;
                    }
                    bigWerbung = true;
                }
                else
                {
                    if (Settings.Instance.ShowWerbungOnFirstUse && Settings.Instance.ShowWerbungOnLernstand)//ersterStart&&Lernstand)
                    {
                        Settings.Instance.ShowWerbungOnFirstUse = false;
                        if(statistiken.FortschrittLernkartei.Prozent>50)
                        {
                            Settings.Instance.ShowWerbungOnLernstand = false;
                        }
                        bigWerbung = true;
                    }
                    else
                    {
                        if (Settings.Instance.ShowWerbungOnFirstUse && Settings.Instance.ShowWerbungOnPruefung)//ersterStartp&&Pruefung)
                        {
                            Settings.Instance.ShowWerbungOnFirstUse = false;
                            if (statistiken.FortschrittPruefungen.Prozent > 99)
                            {
                                Settings.Instance.ShowWerbungOnPruefung = false;
                            }
                            bigWerbung = true;
                        }
                        else
                        {
                            // Without first use, the page appears only when a pending progress
                            // mark is actually passed; a flag whose mark is not reached stays set
                            // for a later appearance.
                            if (Settings.Instance.ShowWerbungOnLernstand && Settings.Instance.ShowWerbungOnPruefung)// Lernstand&&Pruefung)
                            {
                                if (statistiken.FortschrittLernkartei.Prozent > 50)
                                {
                                    Settings.Instance.ShowWerbungOnLernstand = false;
                                    bigWerbung = true;
                                }
                                if (statistiken.FortschrittPruefungen.Prozent > 99)
                                {
                                    Settings.Instance.ShowWerbungOnPruefung = false;
                                    bigWerbung = true;
                                }
                            }
                            else
                            {
                                // First use alone shows the page regardless of progress.
                                if (Settings.Instance.ShowWerbungOnFirstUse)//ersterStart
                                {
                                    Settings.Instance.ShowWerbungOnFirstUse = false;
                                    bigWerbung = true;
                                }
                                else
                                {
                                    if (Settings.Instance.ShowWerbungOnLernstand)//Lernstand
                                    {
                                        if (statistiken.FortschrittLernkartei.Prozent > 50)
                                        {
                                            Settings.Instance.ShowWerbungOnLernstand = false;
                                            bigWerbung = true;
                                        }
                                    }
                                    else
                                    {
                                        if (Settings.Instance.ShowWerbungOnPruefung)// Pruefung                                                                  
                                        {
                                            if (statistiken.FortschrittPruefungen.Prozent > 99)
                                            {
                                                Settings.Instance.ShowWerbungOnPruefung = false;
                                                bigWerbung = true;
                                            }
                                        }
                                        else { bigWerbung = false; }
                                    }
                                }
                            }
                        }
                    }
                }
                // The promotion page is pushed, not shown modally, and the checks below still run
                // while it is on top.
                if (bigWerbung)
                {
                    var page = new WerbungXamlPage();
                    await Navigation.PushAsync(page);
                }
            }
            // The catalogue check is awaited so its dialogs come before the sync reminder.
            // CheckLastSync is async void and is not awaited.
            await CheckKatalogWechsel();
            CheckLastSync();
        }
        async void TestSimulationen()
        {
            for (int i = 1;i<1001;i++)
            {
                using (PruefungsSimulation sim = await PruefungsSimulation.CreateAsync())
                {
                    await sim.SpeicherSimulation();
                }
            }
        }
        async void TestBogen()
        {
            List<Klasse> klassen = await DBController.GetKlassenAsync(false, false);
            foreach (var klasse in klassen)
            {
                if (!klasse.Name.Equals("Grundstoff"))
                {
                    List<BogenStatus> bogenStati = await DBController.GetBogenStatusForKlasseId(klasse.ID);
                    foreach (BogenStatus status in bogenStati)
                    {
                        PruefungsSimulation pruefungsSimulation = await PruefungsSimulation.CreateBogenAsync(status);
                        await pruefungsSimulation.SpeicherSimulation();
                    }
                }
            }
        }
    }
}
