/*
 * Shows the consent declaration, privacy statement and terms of use as one long text item below a
 * checkbox row. It stores whether the user accepted them as the boolean datenschutzakzeptiert in
 * the private settings preferences. OnCreate sets the two SQLite database paths in the app's files
 * directory through DBController, reads the stored acceptance to set the checkbox, and builds the
 * list. Tapping the checkbox row flips the stored value and the check mark together. The header is
 * list position 0, the checkbox row position 1 and the text position 2.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using BribeVo;
using Android.Widget;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;
using Android.Content.PM;

namespace TelreRen
{
	[Activity(Label = "DatenschutzbestimmungActivity", Theme = "@android:style/Theme.NoTitleBar", ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|Android.Content.PM.ConfigChanges.KeyboardHidden,  ScreenOrientation = ScreenOrientation.SensorLandscape)]		
	public class DatenschutzbestimmungActivity : ListActivity
	{
        /// <summary>
        /// Only the checkbox row reacts; taps on the header or on the text item do nothing.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
			// Any exception in the toggle is caught and dropped without being reported.
			try {
				// Position 1 is data[0], the checkbox item, because the header view occupies
				// position 0.
				if (position == 1) {

					//Toggle Datenschutzbestimmung

					ISharedPreferences settings = GetSharedPreferences ("settings", 0);
					// The editor is opened before the current value is read; nothing is written
					// until Commit.
					ISharedPreferencesEditor editor = settings.Edit ();
					// The stored value, not the row's check mark, drives the toggle. Stored false
					// becomes true and the row is then checked. The default is false when nothing
					// is stored.
					bool acceptance = settings.GetBoolean ("datenschutzakzeptiert", false);
					editor.PutBoolean ("datenschutzakzeptiert", !acceptance);
					// Commit writes synchronously, so the new value is in place before the list
					// redraws.
					editor.Commit ();
					// Keeps the row in step with the preference. The field refers to the same item
					// that OnCreate added to the adapter's data list.
					datenschutzview.ischecked = !acceptance;
				

					// Redraws the visible rows so the changed ischecked shows.
					ListView.InvalidateViews ();
				}
			} catch (Exception) {
			}
        }


        /// <summary>
        /// Set in OnCreate to the checkbox item so OnListItemClick can update it; null until then.
        /// </summary>
        MyTextCheckItem datenschutzview = null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Create your application here
            RequestWindowFeature(WindowFeatures.NoTitle);
            // Goes full screen together with the no-title request above. Both come before
            // SetContentView, as Android requires for window features.
            Window.SetFlags(WindowManagerFlags.Fullscreen,
                            WindowManagerFlags.Fullscreen);

            // Uses the same layout as the filter screen.
            SetContentView(Resource.Layout.ChooseFilter);

            //Initialisiere die Datenbank
            DBController.SetupDatabasePaths (ApplicationContext.FilesDir + "/fenvizaschueler.sqlite", ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");

            SetContentView(Resource.Layout.ChooseFilter);

            // Inflated without a parent; it becomes list position 0 once added as a header.
            LinearLayout header1 = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.CommonBackButtonHeader, null);

            TextView headertext = header1.FindViewById<TextView>(Resource.Id.headertext);
            // The title is fixed German text, while the row label goes through
            // Tools.get_translation.
            headertext.Text = "Datenschutzbestimmungen";

            ISharedPreferences settings = GetSharedPreferences("settings", 0);
            // Defaults to false, so a first start shows the row unchecked.
            bool acceptance = settings.GetBoolean("datenschutzakzeptiert", false);

            List<MyGenericView> data = new List<MyGenericView>();

			// Both branches add the same kind of item and differ only in the initial check mark,
			// which equals acceptance.
			if (acceptance) {
				datenschutzview = new MyTextCheckItem(Tools.get_translation("Akzeptieren"), true);
				data.Add (datenschutzview);
			} else {
				datenschutzview = new MyTextCheckItem(Tools.get_translation("Akzeptieren"), false);
				data.Add (datenschutzview);
			}


			// One string holding the consent declaration, then privacy statement sections, then
			// numbered terms-of-use clauses. A blank line separates the sections, and the text
			// ends with two line breaks.
			String datenschutzerklaerung = "Einwilligungserklärung"
				+ "\nHiermit willige ich in die Nutzung der o.g. Daten wie folgt ein: Ich bin damit einverstanden, dass die Daten (Name, Vorname, E-Mail-Adresse, Passwort, Registrierungscode, Daten über den Lernfortschritt, Name meiner Fahrschule, Fahrschulcode) an die Firma SYLEVEX Verlag GmbH, Musterstraße 1, 12345 Musterstadt auf elektronischem oder schriftlichem Wege weitergegeben werden und diese auf einem internen oder externen Server der Firma SYLEVEX Verlag GmbH gespeichert werden. Ferner willige ich ein, dass die Daten zu meinem Lernfortschritt zwischen der Firma SYLEVEX Verlag GmbH und meiner Fahrschule aktualisiert werden und von meiner Fahrschule eingesehen werden können. Ich habe außerdem das Recht jederzeit Auskunft über die über mich gespeicherten Daten zu verlangen. Ich kann jederzeit die Löschung meiner Daten verlangen. Das Auskunfts- bzw. Löschungsverlangen ist zu richten an: Firma SYLEVEX Verlag GmbH, Musterstraße 1, 12345 Musterstadt, info@sylevex.example"
				+ "\n\nDatenschutzerklärung"
				+ "\nWir erheben und verwenden Ihre personenbezogenen Daten ausschließlich im Rahmen der Bestimmungen des Datenschutzrechts der Bundesrepublik Deutschland. Im folgenden unterrichten wir Sie über Art, Umfang und Zwecke der Erhebung und Verwendung personenbezogener Daten. Sie können diese Unterrichtung jederzeit auf unserer Webseite abrufen."
				+ "\n\nDatenübermittlung und -protokollierung zu systeminternen und statistischen Zwecken"
				+ "\nIhr Internet-Browser übermittelt beim Zugriff auf unsere Webseite aus technischen Gründen automatisch Daten an unseren Webserver. Es handelt sich dabei unter anderem um Datum und Uhrzeit des Zugriffs, URL der verweisenden Webseite, abgerufene Datei, Menge der gesendeten Daten, Browsertyp und -version, Betriebssystem sowie Ihre IP-Adresse. Diese Daten werden getrennt von anderen Daten, die Sie im Rahmen der Nutzung unseres Angebotes eingeben gespeichert. Eine Zuordnung dieser Daten zu einer bestimmten Person ist uns nicht möglich. Diese Daten werden zu statistischen Zwecken ausgewertet und im Anschluss gelöscht."
				+ "\n\nBestandsdaten"
				+ "\nSofern zwischen Ihnen und uns ein Vertragsverhältnis begründet, inhaltlich ausgestaltet oder geändert werden soll, erheben und verwenden wir personenbezogene Daten von Ihnen, soweit dies zu diesen Zwecken erforderlich ist. Auf Anordnung der zuständigen Stellen dürfen wir im Einzelfall Auskunft über diese Daten (Bestandsdaten) erteilen, soweit dies für Zwecke der Strafverfolgung, zur Gefahrenabwehr, zur Erfüllung der gesetzlichen Aufgaben der Verfassungsschutzbehörden oder des Militärischen Abschirmdienstes oder zur Durchsetzung der Rechte am geistigen Eigentum erforderlich ist."
				+ "\n\nNutzungsdaten"
				+ "\nWir erheben und verwenden personenbezogene Daten von Ihnen, soweit dies erforderlich ist, um die Inanspruchnahme unseres Internetangebotes zu ermöglichen oder abzurechnen (Nutzungsdaten). Dazu gehören insbesondere Merkmale zu Ihrer Identifikation und Angaben zu Beginn und Ende sowie des Umfangs der Nutzung unseres Angebotes. Für Zwecke der Werbung, der Marktforschung und zur bedarfsgerechten Gestaltung unseres Internetangebotes dürfen wir bei Verwendung von Pseudonymen Nutzungsprofile erstellen. Sie haben das Recht, dieser Verwendung Ihrer Daten zu widersprechen. Die Nutzungsprofile dürfen wir nicht mit Daten über den Träger des Pseudonyms zusammenführen. Auf Anordnung der zuständigen Stellen dürfen wir im Einzelfall Auskunft über diese Daten (Bestandsdaten) erteilen, soweit dies für Zwecke der Strafverfolgung, zur Gefahrenabwehr, zur Erfüllung der gesetzlichen Aufgaben der Verfassungsschutzbehörden oder des Militärischen Abschirmdienstes oder zur Durchsetzung der Rechte am geistigen Eigentum erforderlich ist."
				+ "\n\nNutzungsbedingungen"
				+ "\n1. Einleitung"
				+ "\nDieser Internetauftritt wird Ihnen von der SYLEVEX Verlag GmbH, Musterstraße 1, 12345 Musterstadt (SYLEVEX) bereitgestellt. Die Informationen, die über diesen Internetauftritt erhältlich sind, wurden mit größter Sorgfalt zusammengestellt. Eine Garantie für die Vollständigkeit oder Richtigkeit dieser Informationen können wir jedoch nicht übernehmen. SYLEVEX übernimmt keine Haftung für Fehler in den Inhalten dieses Internetauftritts."
				+ "\n\n2. Urheberrecht"
				+ "\nSämtliche Abbildungen und Texte sowie deren Arrangements auf dieser Webseite genießen urheberrechtlichen Schutz sowie Schutz nach anderen Gesetzen zum Schutz des geistigen Eigentums. Diese dürfen daher weder vervielfältigt, verbreitet, bearbeitet, übersetzt oder sonst in andere Medien eingespeichert oder verarbeitet werden, einschließlich solcher in elektronischer Form. Jede Verwertung, insbesondere die Verwendung von Texten, Textteilen, Ton- oder Bildmaterial, bedarf der vorherigen schriftlichen Zustimmung von SYLEVEX (ausgenommen Pressebilder). SYLEVEX-Pressebilder dürfen nur für redaktionelle Zwecke verwendet werden. SYLEVEX¬Pressebilder, die für redaktionelle Zwecke vervielfältigt und/oder elektronisch verfremdet werden, müssen den Copyright-Hinweis \"© Jahr SYLEVEX Verlag. Alle Rechte vorbehalten\" tragen. Der Abdruck ist honorarfrei. Wir bitten jedoch um ein Belegexemplar."
				+ "\n\n3. Haftungsausschluss"
				+ "\nSYLEVEX ist gleich aus welchem Rechtsgrund, einschließlich unerlaubter Handlung - nur für solche Schäden im Zusammenhang mit der Nutzung dieses Internetauftritts verantwortlich, die durch Vorsatz oder grobe Fahrlässigkeit verursacht worden sind. Soweit SYLEVEX zwingend wegen der Verletzung wesentlicher Vertragspflichten haftet, ist die Höhe der Ersatzansprüche summenmäßig begrenzt auf vorhersehbare Schäden. Eine Haftung SYLEVEXs aus Produkthaftung sowie aus Garantieversprechen bleibt unberührt. Die vorstehenden Haftungsbeschränkungen findet ebenfalls keine Anwendung bei der Verletzung des Lebens, des Körpers oder der Gesundheit eines Menschen. SYLEVEX unternimmt große Anstrengungen, die SYLEVEX Websites virenfrei zu halten, kann die Freiheit von Viren jedoch nicht garantieren. Deshalb empfehlen wir, vor dem Herunterladen von Dokumenten und Informationen selbst für einen hinreichenden Schutz vor Viren zu sorgen, etwa durch den Einsatz von Virenscannern."
				+ "\n\n4. Nutzung von lernportal.example"
				+ "\na. Der Nutzer verpflichtet sich, ihm zur Verfügung gestellten Benutzernamen, Passwörter und Lizenzcodes, die ihm die kostenpflichtige Teilnahme an unserem Internetangebot ermöglichen, nicht an Dritte weiterzugeben. Diese Zugangsdaten sind nicht übertragbar."
				+ "\nb. Der Nutzer verpflichtet sich, die Internetseiten nur bestimmungsgemäß zu benutzen und keine Ergebnisse der regulären Datenverarbeitung zu verändern, zu manipulieren oder zu unterdrücken. Das Auslesen von Datenbanken, Zugangsdaten oder die Verwendung unserer Internetseiten in einem fremden Angebot ist ohne ausdrückliche schriftliche Zustimmung von SYLEVEX untersagt. Zuwiderhandlungen werden straf- und zivilrechtlich verfolgt."
				+ "\nc. Der Nutzer ist entsprechend unserer Datenschutzerklärung und Nutzungseinwilligung damit einverstanden, dass sein Benutzername und sein Lernfortschritt an die jeweilige Fahrschule und an SYLEVEX übermittelt werden. Im Übrigen gilt unsere Datenschutzerklärung."
				+ "\nd. Sofern der Nutzer eigene Texte oder Bilder in das Internetangebot von SYLEVEX einstellen kann, so dürfen diese keinen rechtsverletzenden Inhalt haben, Insbesondere sind rassistische, gewaltverherrlichende, beleidigende, persönlichkeitsrechtsverletzende und diskriminierende Äußerungen verboten. SYLEVEX behält sich vor, solche Beiträge jederzeit zu löschen. Wird SYLEVEX aufgrund von rechtsverletzenden Handlungen von Dritten in Anspruch genommen, so stellt der verantwortliche Nutzer SYLEVEX in vollem Umfang von der Haftung frei."
				+ "\ne. Nach Beendigung des Vertragsverhältnisses ist der Nutzer nicht mehr berechtigt, sich in den kostenpflichtigen Bereich von lernportal.example einzuloggen. Benutzername, Passwort und Lizenzcode verlieren ihre Gültigkeit.\n\n";
			// Added second, so it sits at list position 2 below the checkbox and reacts to no
			// taps.
			data.Add (new MyHugeTextItem(datenschutzerklaerung));

            // Added before ListAdapter is set, which older Android versions require for header
            // views. This shifts data[0] to list position 1.
            this.ListView.AddHeaderView(header1);
            // Uses MySimpleGenericAdapter rather than the MyGenericAdapter of the filter screen,
            // with the same false flag, activity and data list.
            this.ListAdapter = new MySimpleGenericAdapter<MyGenericView>(false, this, data);
        }
	}
}
