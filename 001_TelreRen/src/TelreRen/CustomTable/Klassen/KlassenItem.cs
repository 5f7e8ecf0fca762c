/*
 * Presents one GewaehlteKlasse as a list row: its name as text, a left image picked from the name
 * and a right status image picked from its flags. SelectKlasse flips the selection of selectable
 * classes. GetView writes the row values into a recycled view built from the Layout resource.
 */
using System;
using TelreRen.CustomTable;
using Android.Views;
using Android.Widget;
using BribeVo;

namespace TelreRen.CustomTable.Klassen
{
    public class KlassenItem : IView
    {
       
        public KlassenItem(GewaehlteKlasse klasse)
        {
            Klasse = klasse;
        }
 
 
        public GewaehlteKlasse Klasse { get; set; }
        
        
        public string Text
        {
            get
            {
                return Klasse.Name;
            }
        }
    


        /// <summary>
        /// A value of -1 means no image matches the name, and GetView then leaves the left image as
        /// it is.
        /// </summary>
        public int Image1
        {
            get
            {
                return Klassenbild(Klasse.Name);
            }
        }
        public int Image2
        {
            get
            {
                return KlassenStatusBild(Klasse);
            }
        }

        /// <summary>
        /// Compares the upper-cased name, so "a2" matches "A2". A and A1 share one image, as do M
        /// and MOFA, and any other name gives -1.
        /// </summary>
        public static int Klassenbild(string klasse)
        {
            if (klasse.ToUpper() == "A")
                return Resource.Drawable.MotorradA;
            if (klasse.ToUpper() == "A1")
                return Resource.Drawable.MotorradA;
            if (klasse.ToUpper() == "A2")
                return Resource.Drawable.MotorradA2;
            if (klasse.ToUpper() == "AM")
                return Resource.Drawable.MotorradAM;
            if (klasse.ToUpper() == "B")
                return Resource.Drawable.Pkw;
            if (klasse.ToUpper() == "C")
                return Resource.Drawable.LkwC;
            if (klasse.ToUpper() == "C1")
                return Resource.Drawable.LkwC1;
            if (klasse.ToUpper() == "CE")
                return Resource.Drawable.LkwCE;
            if (klasse.ToUpper() == "D")
                return Resource.Drawable.BusD;
            if (klasse.ToUpper() == "D1")
                return Resource.Drawable.BusD1;
            if (klasse.ToUpper() == "L")
                return Resource.Drawable.EngeToLkwFuhren;
            if (klasse.ToUpper() == "M")
                return Resource.Drawable.Mofa;
            if (klasse.ToUpper() == "MOFA")
                return Resource.Drawable.Mofa;
            if (klasse.ToUpper() == "S")
                return Resource.Drawable.Schlepper;
            if (klasse.ToUpper() == "T")
                return Resource.Drawable.ZugkraftfahrzeugeFahren;
            return -1;
        }

        /// <summary>
        /// A selected class shows the done icon even when it cannot be selected; a class that is
        /// unselected and selectable gives -1.
        /// </summary>
        public static int KlassenStatusBild(GewaehlteKlasse klasse)
        {
            if (klasse.IsSelected > 0)
                return Resource.Drawable.ic_menu_done;
            if(!klasse.IsSelectable)
                return Resource.Drawable.audio_lock;
            return -1;
        }

        /// <summary>
        /// Toggles between 0 and 1, and any nonzero value becomes 0; for example, 2 gives 0. A
        /// class that cannot be selected keeps its value.
        /// </summary>
        public static void SelectKlasse(KlassenItem t)
        {
            if (t.Klasse.IsSelectable)
            {
                if(t.Klasse.IsSelected == 0)                
                    t.Klasse.IsSelected = 1;                
                else
                    t.Klasse.IsSelected = 0;                
            }

        }


        /// <summary>
        /// Fills the given view instead of inflating a new one, so the view must already contain
        /// the three IDs used below.
        /// </summary>
        public View GetView(View view)
        {          

            if (Image1 != -1)
                view.FindViewById<ImageView>(Resource.Id.item_image).SetImageResource(Image1);

            view.FindViewById<TextView>(Resource.Id.item_text).Text = Text;
            if (Image2 != -1)
            {
                view.FindViewById<ImageView>(Resource.Id.item_image_right).SetImageResource(Image2);
            }
            else
            {
                // Resource 0 clears the right image, so a recycled row does not keep the icon of
                // an earlier row.
                view.FindViewById<ImageView>(Resource.Id.item_image_right).SetImageResource(0);
            }

            return view;
        }


        /// <summary>
        /// Names the layout whose item_image, item_text and item_image_right views GetView fills.
        /// </summary>
        public int Layout
        {
            get
            {
                return Resource.Layout.list_element_image_left_small_with_image_right_small_orange;
            }
        }
    }
}
