/*
 * Shows a tab screen with two tabs. Each tab hosts a separate activity started from its own
 * intent, and the tabs are styled so that the selected tab stands out. The database paths are set
 * before anything else is done. A TabChanged handler restyles every tab whenever the selection
 * changes. The same styling then runs once after both tabs are added, so the initial state matches
 * what the handler produces.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content;

using TelreRen;
using TelreRen.MyList.MyAdapter;
using TelreRen.MyList.MyView;
using Android.OS;
using Android.Graphics.Drawables.Shapes;
using Android.Content.PM;
using Android.App;
using BribeVo;
using Color = Android.Graphics.Color;

namespace TelreRen
{
    [Activity (Label = "Klassen", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, Theme = "@android:style/Theme.NoTitleBar")]			
	public class KlassenActivity : TabActivity
	{		 
		protected override void OnCreate (Bundle bundle)
			{
				base.OnCreate (bundle);
                try
                {
                    DBController.SetupDatabasePaths(this.ApplicationContext.FilesDir + "/fenvizaschueler.sqlite",
                                                    this.ApplicationContext.FilesDir + "/Katalog_042018v2.sqlite");
			
                    RequestWindowFeature(WindowFeatures.NoTitle);
			        Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			        SetContentView(Resource.Layout.klassen);

                    Intent myintent1 = new Intent(this, typeof(TelreRen.CustomTable.Klassen.ErsterwerbActivity));
                    myintent1.AddFlags(ActivityFlags.ClearTop);

                    TabHost.TabSpec tabSpec;
                    tabSpec = TabHost.NewTabSpec(Tools.get_translation("Ersterwerb"));
                    // On each tab change, every tab first gets the default style and then only the
                    // current tab gets the highlight. Resetting all tabs first keeps the
                    // previously selected tab from staying blue.
                    TabHost.TabChanged += (object o, TabHost.TabChangeEventArgs args) =>
                    {
                        for (int i = 0; i < TabHost.TabWidget.ChildCount; i++)
                        {
                            // Each tab gets its own drawable instance, because a Drawable keeps
                            // bounds and state for the single view that draws it.
                            var stateListDrawable1 = new StateListDrawable();
                            stateListDrawable1.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Color(254, 188, 36)));
                            stateListDrawable1.AddState(new[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Color(254, 188, 36)));
                            // StateListDrawable uses the first state set that matches, and an
                            // empty set matches any state. The empty set must therefore come last,
                            // as the fallback after the pressed and focused states. Here it gives
                            // white for a tab that is not selected.
                            stateListDrawable1.AddState(new int[] { }, new ColorDrawable(new Color(255, 255, 255)));
                            TabHost.TabWidget.GetChildAt(i).SetBackgroundDrawable(stateListDrawable1);

                            var tabHostTitle = (TextView)TabHost.TabWidget.GetChildAt(i).FindViewById(Android.Resource.Id.Title);
                            tabHostTitle.SetTextSize(ComplexUnitType.Dip, 20);
                            var rltp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                            rltp.AddRule(LayoutRules.CenterInParent);
                            // Replacing the title's layout parameters centres the title in its tab
                            // at 20 dip.
                            tabHostTitle.LayoutParameters=rltp;
                        }
                        var stateListDrawable2 = new StateListDrawable();
                        stateListDrawable2.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Color(254, 188, 36)));
                        stateListDrawable2.AddState(new[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Color(254, 188, 36)));
                        // The selected tab keeps the same orange for pressed and focused, but its
                        // fallback is blue (75, 155, 209) instead of white.
                        stateListDrawable2.AddState(new int[] { }, new ColorDrawable(new Color(75, 155, 209)));
                        TabHost.TabWidget.GetChildAt(TabHost.CurrentTab).SetBackgroundDrawable(stateListDrawable2);
                    };
                    // The tag and the indicator label come from the same translated text.
                    tabSpec.SetIndicator(Tools.get_translation("Ersterwerb"));
                    tabSpec.SetContent(myintent1);
                    TabHost.AddTab(tabSpec);

                    // The second tab is set up the same way as the first: its own ClearTop intent,
                    // translated tag and label, and the activity as content.
                    Intent myintent2 = new Intent(this, typeof(TelreRen.CustomTable.Klassen.ErweiterungActivity));
                    myintent2.AddFlags(ActivityFlags.ClearTop);
                    tabSpec = TabHost.NewTabSpec(Tools.get_translation("Erweiterung"));
                    tabSpec.SetIndicator(Tools.get_translation("Erweiterung"));
                    tabSpec.SetContent(myintent2);
                    TabHost.AddTab(tabSpec);
                                
                    // This loop runs after both tabs are added, so both tabs get the default
                    // style. Running it before the second AddTab would leave the second tab
                    // unstyled.
                    for (int i = 0; i < TabHost.TabWidget.ChildCount; i++)
                    {
                        var stateListDrawable1 = new StateListDrawable();
                        stateListDrawable1.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Color(254, 188, 36)));
                        stateListDrawable1.AddState(new[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Color(254, 188, 36)));
                        stateListDrawable1.AddState(new int[] { }, new ColorDrawable(new Color(255, 255, 255)));
                        TabHost.TabWidget.GetChildAt(i).SetBackgroundDrawable(stateListDrawable1);
                        var tabHostTitle = (TextView)TabHost.TabWidget.GetChildAt(i).FindViewById(Android.Resource.Id.Title);
                        tabHostTitle.SetTextSize(ComplexUnitType.Dip, 20);
                        var rltp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                        rltp.AddRule(LayoutRules.CenterInParent);
                        tabHostTitle.LayoutParameters=rltp;
                    }
                    var stateListDrawable = new StateListDrawable();
                    stateListDrawable.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Color(254, 188, 36)));
                    stateListDrawable.AddState(new[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Color(254, 188, 36)));
                    stateListDrawable.AddState(new int[] { }, new ColorDrawable(new Color(75, 155, 209)));
                    // CurrentTab is the first tab at this point, so it starts with the blue
                    // highlight.
                    TabHost.TabWidget.GetChildAt(TabHost.CurrentTab).SetBackgroundDrawable(stateListDrawable);
                }                
                catch (Exception e)
                {
                    DalviNixApplication.SendException(e,"KlassenActivity",this,"Unbekannter Fehler. Der Vorgang konnte nicht ausgeführt werden");
                }
        }
	}		
}
