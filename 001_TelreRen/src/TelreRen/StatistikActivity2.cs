/*
 * Builds a statistics list of up to three rows, each with a label, a percentage-like value and an
 * action that runs when the row is tapped. The topic-progress and Lernkartei rows are added only
 * when the student's HatLimitiertePruefungen is not true, and the Lernkartei row also needs
 * HatLernkartei; the exam-simulation row is always added. All values are computed once in OnCreate
 * from DBController. Each row's action sets the database paths again where it reads data, then
 * starts the matching evaluation screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using BribeVo;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Android.Content;
using Android.Net;
using TelreRen.MyList.MyView;
using TelreRen.MyList.MyAdapter;

namespace TelreRen
{
    [Activity (Label = "Statistik", ScreenOrientation = ScreenOrientation.Portrait,
		ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
		Theme = "@android:style/Theme.NoTitleBar")]			
    public class StatistikActivity2 : ListActivity
    {
        /// <summary>
        /// Rows in display order, filled in OnCreate and read by OnListItemClick.
        /// </summary>
        List<MyStatisticItem> data=null;
        protected override void OnListItemClick (ListView l, View v, int position, long id)
        {
			try 
			{
                // Position 0 is the header view added in OnCreate, so list position n maps to
                // data[n-1]; tapping the header does nothing.
                if (position>0)
                {
                    if (position <= data.Count)
                        data[position-1].methode();
                }
			}
			catch(Exception e)
			{
                // A failure in a row action is reported through the application's exception
                // handler with a German user message instead of ending the activity.
                DalviNixApplication.SendException(e, "StatistikActivity2", this, "Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden", true);
			}
        }
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
			RequestWindowFeature(WindowFeatures.NoTitle);
			this.Window.SetFlags(WindowManagerFlags.Fullscreen,WindowManagerFlags.Fullscreen);
            DBController.SetupDatabasePaths(ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
            SetContentView (Resource.Layout.SelectfachView);
            float thema=0;
            float pruefung=0;

			var anzahlall = 0f;
			var anzkorrektall=0f;
			data=new List<MyStatisticItem>();

            if (DBController.GetSchueler().HatLimitiertePruefungen != true)
            {
				List<GewaehlteKlasse> classes=DBController.GetSelectedClassesFaster(true);

                // Sums question counts and correct answers over the topics of every class whose
                // IsSelected is exactly 1.
                foreach (GewaehlteKlasse klasse in classes)
                {
                    if(klasse.IsSelected==1)
                    {
                        foreach(Thema thm in klasse.Themen)
                        {
                            anzahlall+=thm.AnzFragen;
                            anzkorrektall+=thm.AnzKorrekteAntworten;
                        }
                    }
                }

				// With no correct answers the value stays 0, which also avoids dividing 0 by 0
				// when there are no questions; otherwise it is the percentage correct, e.g. 30
				// correct of 120 questions gives 25.
				if (anzkorrektall == 0)
				{
					thema = 0;
				}
				else
				{
					thema = anzkorrektall/anzahlall* 100;
				}
                var themenstring = Tools.get_translation ("Lernen nach Themen");
                data.Add(new MyStatisticItem(themenstring, (int)thema, () =>
                {
					DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
					var allclasses=DBController.GetSelectedClassesFaster(false);
					// Unlike the sum above, any nonzero IsSelected counts here; the evaluation
					// screen opens only if at least one class is selected, otherwise the tap does
					// nothing.
					var selectclasses=allclasses.Count(x => x.IsSelected != 0);
					if(selectclasses> 0)
                    {
                        this.StartActivity (typeof (LernenNachThemenAuswertungActivity));
                    }
                }
                , this.BaseContext));

                if (DBController.GetSchueler().HatLernkartei == true && DBController.GetSchueler().HatLimitiertePruefungen == false)
                {
                    List<Kasten> kaesten = DBController.GetKaesten();

                    int anzfragen = DBController.GetAnzahlFragenInKlassen();
					int korrfragen = 0;
					// The value is the share of all class questions that sit in kaesten[4], e.g.
					// 50 of 200 gives 25; if the list has fewer than five entries or anything else
					// throws, the row shows 0.
					try
					{
						if (anzfragen > 0)
							korrfragen = (int)(((float)kaesten[4].AnzahlFragen) / (float)anzfragen * 100);
					}
					catch
					{
						korrfragen = 0;
					}
                    data.Add(new MyStatisticItem(Tools.get_translation("Lernkartei"), korrfragen, () =>
                    {
                        this.StartActivity(typeof(LernkarteiStatistikActivity));
                    }, this.BaseContext));
                }
            }
            var pruefungsstring = Tools.get_translation ("Prüfungssimulationen");
            // Each passed simulation counts 10, so 3 passed simulations give 30; the value is not
            // capped here.
            pruefung =DBController.GetAnzahlBestandeneSimulationen ()*10;
            data.Add(new MyStatisticItem(pruefungsstring, (int)pruefung, () => {
            	DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir+"/fenvizaschueler.sqlite",this.ApplicationContext.FilesDir+"/Katalog_042018v2.sqlite");
                List<Pruefungsimulations> sims = DBController.GetSimulationen();
                // The evaluation screen opens only when at least one simulation is stored.
                if (((sims!=null)) && (sims.Count > 0))
                {
                    this.StartActivity(typeof(PruefungssimulationenAuswertungActivity));
                }

            }, this.BaseContext));

			var view = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.SelectfachHeaderView,null);
			var header = view.FindViewById<TextView>(Resource.Id.headertext);

			header.Text = Tools.get_translation("Statistik");
			var footerview = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.SelectfachFooterView,null);

			// This header is what shifts click positions by one in OnListItemClick.
			ListView.AddHeaderView(view);
            ListAdapter =new MyStaticGenericAdapter<MyStatisticItem>(true,this,data);
        }
    }
}
