/*
 * Defines the row models for an Android list. Each subclass of MyGenericView pairs a layout
 * resource id, returned by get_layout, with a GetView method. GetView takes a convertView already
 * built from that layout, finds its child views by id, writes the item's stored texts, colors,
 * images and backgrounds into them, and returns the same view. is_enabled tells the list whether a
 * row counts as enabled: title, header and plain text rows return false. Many items store a
 * System.Action named methode that they never invoke themselves. Several rows share a press and
 * focus highlight of (254, 188, 36), built as a StateListDrawable.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Media;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.App;
using Android.OS;
using Localization;
using Android.Util;
using Android.Views.InputMethods;
using Java.Util;
using Android.Webkit;
using static TelreRen.MyList.MyView.MyColoredTextItem;
using static TelreRen.MyList.MyView.MySimpleTextItem;

namespace TelreRen.MyList.MyView
{
    /// <summary>
    /// Base of every row model. Subclasses must supply get_layout and GetView, and may override
    /// is_enabled, which defaults to true. GetView needs a view that contains the ids the subclass
    /// looks up; otherwise FindViewById yields null and the next SetText call throws.
    /// </summary>
    public abstract class MyGenericView
    {
        /// <summary>
        /// Public field that get_ViewType and set_ViewType also read and write. It starts at 0, and
        /// none of the classes here changes it, so it holds whatever a caller sets.
        /// </summary>
        public int ViewType = 0;
        public int get_ViewType()
        {
            return ViewType;
        }
        public void set_ViewType(int viewtype)
        {
            ViewType = viewtype;
        }
        public abstract int get_layout();
        /// <summary>
        /// Fills convertView in place and returns that same object, so the caller's reference and
        /// the returned one are interchangeable.
        /// </summary>
        public abstract View GetView(View convertView);
        public virtual bool is_enabled()
        {
            return true;
        }
    }
    /// <summary>
    /// Row with a title, a sub content line and a right-aligned text. Its enabled state comes from
    /// the constructor flag, and a non-null uicolor gives it a vertical gradient background.
    /// </summary>
    class MyTextSubTitleTextItem : MyGenericView
    {
        /// <summary>
        /// Stored for callers; nothing in this class invokes it.
        /// </summary>
        public System.Action methode;
        public string title;
        public string rightText;
        public string content;
        private bool isenabled;
        /// <summary>
        /// Null means default styling: all three texts are forced to black and the background is
        /// left alone.
        /// </summary>
        public BribeVo.Color uicolor = null;
        public MyTextSubTitleTextItem(bool isenabled, string title, string subcontent, string rightText, BribeVo.Color uifarbe, System.Action methode)
        {
            this.title = title;
            this.content = subcontent;
            this.rightText = rightText;
            this.uicolor = uifarbe;
            this.methode = methode;
            this.isenabled = isenabled;
        }
        /// <summary>
        /// Builds a three-stop gradient running top to bottom: lighter, base, lighter. Each lighter
        /// channel is the base plus 20, so uicolor (100, 50, 0) gives edges of (120, 70, 20) around
        /// a (100, 50, 0) middle.
        /// </summary>
        void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                Android.Graphics.Color color1 = new Color(uicolor.R, uicolor.G, uicolor.B);
                Android.Graphics.Color color2 = new Color(uicolor.R, uicolor.G, uicolor.B);
                // Adding 20 can take a channel above 255. If building the lighter color throws,
                // the empty catch leaves color2 equal to the base and the gradient comes out flat.
                try { color2 = new Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20); }
                catch { }
                // The base color sits in the middle entry, so the band is darkest at its vertical
                // center and lighter at both edges.
                int[] colors = new int[] { color2.ToArgb(), color1.ToArgb(), color2.ToArgb() };
                GradientDrawable gradientDrawable =
                    new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);
                layout.SetBackgroundDrawable(gradientDrawable);
            }
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);

            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            righttextview.SetText(this.content, TextView.BufferType.Normal);

            TextView rightview = convertView.FindViewById<TextView>(Resource.Id.rigthtextview);
            rightview.SetText(this.rightText, TextView.BufferType.Normal);

            // With a color set, the texts keep the layout's own colors; only without a color are
            // all three forced to black.
            if (uicolor != null)
            {
            }
            else
            {
                lefttextview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                righttextview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
                rightview.SetTextColor(new Android.Graphics.Color(0, 0, 0));
            }

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);


            // Does nothing when uicolor is null, which leaves the layout's current background in
            // place.
            setBackground(layout);
            return convertView;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_subtitletext;
        }
        /// <summary>
        /// Returns the constructor flag, unlike most sibling rows, which always report enabled.
        /// </summary>
        public override bool is_enabled()
        {
            return isenabled;
        }
    }
    /// <summary>
    /// Row with a left title, a right text and a fixed image in the arrow slot. It always reports
    /// enabled.
    /// </summary>
    class MyTextGreyTextArrowItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        public string righttext;
        bool textisorange = false;
        public MyTextGreyTextArrowItem(string title, string righttext, System.Action methode, bool textisorange = false)
        {
            this.title = title;
            this.methode = methode;
            this.righttext = righttext;
            this.textisorange = textisorange;

        }

        public override int get_layout()
        {
            return Resource.Layout.view_mylist_textgreytextarrow;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);

            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowrighttext);
            righttextview.SetText(this.righttext, TextView.BufferType.Normal);

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylisttextarrowarrow);
            // The same image resource is used for every instance, whatever the texts.
            arrow.SetImageResource(Resource.Drawable.enlarge_reduce_width);

            if (textisorange)
            {
            }
            return convertView;
        }
    }
    /// <summary>
    /// Row with a title and sub content. Its trailing image depends on several flags, and a
    /// non-null uicolor turns its background into a color list that reacts to press and focus.
    /// </summary>
    class MyTextSubTitleTextArrowItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        public string content;
        /// <summary>
        /// Only decides whether the arrow is visible; is_enabled below still returns true for every
        /// instance.
        /// </summary>
        private bool isenabled;
        public BribeVo.Color uicolor = null;
        bool greenarrow = false;
        bool redcross = false;
        bool havesettouch = false;
        bool blacktextcolor = false;
        public MyTextSubTitleTextArrowItem(bool isenabled, string title, string content, BribeVo.Color uifarbe, System.Action methode,bool greenarrow = false,bool redcross = false,bool blacktextcolor=false)
        {
            this.title = title;
            this.content = content;
            this.uicolor = uifarbe;
            this.methode = methode;
            this.isenabled = isenabled;
            this.greenarrow = greenarrow;
            this.redcross = redcross;
            this.blacktextcolor = blacktextcolor;
        }

        public override int get_layout()
        {
            return Resource.Layout.view_mylist_subtitletextarrow;
        }
        public override bool is_enabled()
        {
            return true;
        }
        /// <summary>
        /// Same gradient construction as MyTextSubTitleTextItem.setBackground: lighter edges of
        /// base + 20 around the base color, falling back to a flat color if the lighter one cannot
        /// be built.
        /// </summary>
        void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                Android.Graphics.Color color1 = new Color(uicolor.R, uicolor.G, uicolor.B);
                Android.Graphics.Color color2 = new Color(uicolor.R, uicolor.G, uicolor.B);
                try { color2 = new Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20); }
                catch { }
                int[] colors = new int[] { color2.ToArgb(), color1.ToArgb(), color2.ToArgb() };
                GradientDrawable gradientDrawable =
                    new GradientDrawable(GradientDrawable.Orientation.TopBottom, colors);
                layout.SetBackgroundDrawable(gradientDrawable);
            }
        }
        /// <summary>
        /// Raises each channel by offset only when the result stays below 255, and otherwise leaves
        /// that channel unchanged. For example, (240, 100, 10) with offset 20 becomes (240, 120,
        /// 30), because 260 is not below 255.
        /// </summary>
        Android.Graphics.Color change_color(BribeVo.Color color, int offset)
        {
            int r = color.R;
            int b = color.B;
            int g = color.G;
            if (r + offset < 255)
                r += offset;
            if (b + offset < 255)
                b += offset;
            if (g + offset < 255)
                g += offset;
            return new Color(r, g, b);
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);

            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            righttextview.SetText(this.content, TextView.BufferType.Normal);

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);


            setBackground(layout);
            ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylisttextarrowarrow);
            // Disabled rows hide the image but keep its space, since Invisible preserves layout
            // size. Enabled rows start with the white arrow.
            if (!isenabled)
            {
                arrow.Visibility = ViewStates.Invisible;
            }
            else
            {
                arrow.SetImageResource(Resource.Drawable.list_arrow_white);
            }
            // These checks run after the enabled branch, so they replace the white arrow. When
            // both flags are set, redcross wins because it is applied last. On a disabled row the
            // image still changes but stays hidden.
            if (greenarrow)
            {
                arrow.SetImageResource(Resource.Drawable.item_check);
            }
            if (redcross)
            {
                arrow.SetImageResource(Resource.Drawable.enlarge_reduce_width);
            }
            // Runs under the same condition as setBackground and after it, so this state list is
            // the background that remains. The first matching entry wins, so pressed and focused
            // come before the empty array, which matches every state and must be last.
            if (uicolor != null)
            {
                StateListDrawable states = new StateListDrawable();
                states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
                states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
                states.AddState(new int[] { }, new ColorDrawable(new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B)));
                layout.SetBackgroundDrawable(states);
            }
            // Forces black only when asked; otherwise the texts keep the layout's colors.
            if (blacktextcolor)
            {
                lefttextview.SetTextColor(new Color(0, 0, 0));
                righttextview.SetTextColor(new Color(0, 0, 0));
            }

            return convertView;
        }
    }
    /// <summary>
    /// Row with a title, an optional right text and an optional arrow over a solid color. The color
    /// is given as separate r, g, b values.
    /// </summary>
    class MyColoredTextArrowItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        int r;
        int g;
        int b;
        bool showarrow;
        string righttext = "";
        /// <summary>
        /// Unless given, the color defaults to (75, 155, 209), the arrow is shown and the right
        /// text is empty.
        /// </summary>
        public MyColoredTextArrowItem(string title, System.Action methode, int r = 75, int g = 155, int b = 209,bool showarrow=true,string righttext="")
        {
            this.title = title;
            this.methode = methode;
            this.r = r;
            this.g = g;
            this.b = b;
            this.showarrow = showarrow;
            this.righttext = righttext;

        }

        public override int get_layout()
        {
            return Resource.Layout.view_mylist_coloredtextarrow;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);

            TextView rightview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            rightview.SetText(this.righttext, TextView.BufferType.Normal);


            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            // When showarrow is false the arrow view is not touched, so its image is whatever the
            // layout or earlier use of the view left there.
            if (showarrow)
            {
                ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylisttextarrowarrow);
                arrow.SetImageResource(Resource.Drawable.list_arrow_white);
            }
            // The normal state shows the item's own color, and pressed or focused shows (254, 188,
            // 36). The empty state array matches anything, so it has to be added last.
            StateListDrawable states = new StateListDrawable();
            states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            states.AddState(new int[] { }, new ColorDrawable(new Android.Graphics.Color(r, g, b)));
            layout.SetBackgroundDrawable(states);
            return convertView;
        }
    }
    /// <summary>
    /// Row with left and right texts. Title rows get a blue background of (0, 96, 171) and report
    /// not enabled.
    /// </summary>
    class MyZugangsdatenItem : MyGenericView
    {
        public System.Action methode;
        public string lefttext;
        public string righttext;
        bool istitle;
        bool isselectable;
        /// <summary>
        /// Kept as fields, so they always point at the views from the most recent GetView call on
        /// this item.
        /// </summary>
        TextView lefttextview;
        TextView righttextview;
        RelativeLayout layout;
        public MyZugangsdatenItem(string lefttext, string righttext, bool isselectable, bool istitle, System.Action methode)
        {
            this.lefttext = lefttext;
            this.righttext = righttext;
            this.methode = methode;
            this.istitle = istitle;
            this.isselectable = isselectable;
        }

        /// <summary>
        /// Title rows are the only disabled ones; isselectable does not affect this result.
        /// </summary>
        public override bool is_enabled()
        {
            if (istitle)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_zugangsdaten;
        }

        /// <summary>
        /// Empty handler. Attaching it registers a touch listener on the layout of rows built as
        /// not selectable.
        /// </summary>
        public void on_not_selectable_touch(object sender, EventArgs e)
        {

        }
        public override View GetView(View convertView)
        {
            lefttextview = convertView.FindViewById<TextView>(Resource.Id.lefttextview);
            lefttextview.SetText(this.lefttext, TextView.BufferType.Normal);

            righttextview = convertView.FindViewById<TextView>(Resource.Id.rigthtextview);
            righttextview.SetText(this.righttext, TextView.BufferType.Normal);

            layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            if (istitle)
            {
                layout.SetBackgroundColor(new Color(0, 96, 171));
            }
            // Only non-selectable rows get the touch handler; selectable rows leave the layout's
            // touch handling as it was.
            if (!isselectable)
            {
                layout.Touch += on_not_selectable_touch;
            }
            return convertView;
        }
    }
    /// <summary>
    /// Row with a colored title, content, a percent text, an overlay whose width scales with the
    /// percent, and a color strip. The same r, g, b color both the title text and the strip.
    /// </summary>
    class MyLernkarteiItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        public string content;
        int percent = 0;
        /// <summary>
        /// dpToPx reads display metrics through this, so a null context makes dpToPx throw.
        /// </summary>
        Context context = null;
        int r = 0;
        int g = 0;
        int b = 0;
        bool showarrow = false;
        public MyLernkarteiItem(string title, string content, int percent, int r, int g, int b, System.Action methode, Android.Content.Context context,bool showarrow)
        {
            this.title = title;
            this.content = content;
            this.methode = methode;
            this.percent = percent;
            this.context = context;
            this.r = r;
            this.g = g;
            this.b = b;
            this.showarrow = showarrow;
        }

        public override int get_layout()
        {
            return Resource.Layout.mylist_lernkartei;
        }
        public override bool is_enabled()
        {
            return true;
        }

        /// <summary>
        /// Scales dp by the screen's horizontal physical dots per inch divided by 160, rounding to
        /// the nearest integer. With an Xdpi of 320, 90 dp becomes 180 px.
        /// </summary>
        public int dpToPx(int dp)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            float referenceDensity = 160;
            float density = displayMetrics.Xdpi;
            int px = (int)System.Math.Round(dp * (density / referenceDensity));
            return px;
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);
            lefttextview.SetTextColor(new Android.Graphics.Color(r, g, b));

            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            righttextview.SetText(this.content, TextView.BufferType.Normal);

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);


            TextView percentview = convertView.FindViewById<TextView>(Resource.Id.percenttext);
            // Shows the raw integer followed by a percent sign, for example "40%".
            percentview.SetText(this.percent.ToString() + "%", TextView.BufferType.Normal);


            RelativeLayout overlay = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowoverlay);
            // The overlay gets wider as the percentage falls, at 1.5 dp per missing percent: 40%
            // gives 60 × 1.5 = 90 dp, and 100% gives 0. The cast drops fractions, so 33% gives 67
            // × 1.5 = 100.5, which becomes 100 dp.
            int negativepercent = 100 - percent;
            // Changes the width on the existing layout parameters object rather than assigning a
            // new one.
            overlay.LayoutParameters.Width = dpToPx((int)((double)negativepercent * 1.5));
            overlay.Invalidate();


            RelativeLayout color = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowcolor);
            color.SetBackgroundColor(new Android.Graphics.Color(r, g, b));

            StateListDrawable states = new StateListDrawable();
            states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            // The default state is fully transparent (alpha 0), so the row shows what lies behind
            // it until it is pressed or focused.
            states.AddState(new int[] { }, new ColorDrawable(new Android.Graphics.Color(0, 0, 0, 0)));

            
            layout.SetBackgroundDrawable(states);

            ImageView iv = layout.FindViewById<ImageView>(Resource.Id.mylisttextarrowarrow);
            // Both branches set visibility explicitly, so the result does not depend on how the
            // view was left earlier.
            if (showarrow)
            {
                iv.Visibility = ViewStates.Visible;
            }
            else
            {
                iv.Visibility = ViewStates.Invisible;
            }
            return convertView;
        }
    }

    /// <summary>
    /// Like the Lernkartei row but without the content text, color strip or arrow: a title, a
    /// percent text and an overlay scaled the same way.
    /// </summary>
    class MyStatisticItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        int percent = 0;
        Context context = null;
        public MyStatisticItem(string title, int percent, System.Action methode, Android.Content.Context context)
        {
            this.title = title;
            this.methode = methode;
            this.percent = percent;
            this.context = context;
        }

        public override int get_layout()
        {
            return Resource.Layout.mylist_statistic;
        }
        public override bool is_enabled()
        {
            return true;
        }

        /// <summary>
        /// Same conversion as MyLernkarteiItem.dpToPx: dp × Xdpi / 160, rounded.
        /// </summary>
        public int dpToPx(int dp)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            float referenceDensity = 160;
            float density = displayMetrics.Xdpi;
            int px = (int)System.Math.Round(dp * (density / referenceDensity));
            return px;
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            lefttextview.SetText(this.title, TextView.BufferType.Normal);

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);


            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.percenttext);
            righttextview.SetText(this.percent.ToString() + "%", TextView.BufferType.Normal);

            RelativeLayout overlay = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowoverlay);
            // Uses 1.5 dp per missing percent. For example, 75% gives 25 × 1.5 = 37.5, which is
            // truncated to 37 dp before the pixel conversion.
            int negativepercent = 100 - percent;
            
            overlay.LayoutParameters.Width = dpToPx((int)((double)negativepercent * 1.5));
            overlay.Invalidate();
            
            StateListDrawable states = new StateListDrawable();
            states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
            states.AddState(new int[] { }, new ColorDrawable(new Android.Graphics.Color(0, 0, 0, 0)));
            layout.SetBackgroundDrawable(states);

            return convertView;
        }
    }

    /// <summary>
    /// Two plain texts with no stored action. The row reports enabled.
    /// </summary>
    class MyLeftTextAndRightTextItem : MyGenericView
    {
        string lefttext = "";
        string righttext = "";
        public MyLeftTextAndRightTextItem(string lefttext, string righttext)
        {
            this.lefttext = lefttext;
            this.righttext = righttext;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_widerianndsgutescheinsaldo;
        }
        public override bool is_enabled()
        {
            return true;

        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylistsaldolefttext);
            lefttextview.SetText(this.lefttext, TextView.BufferType.Normal);

            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowrighttext);
            textview.SetText(this.righttext, TextView.BufferType.Normal);
            
            
            return convertView;
        }
    }
    /// <summary>
    /// Left and right texts with a press highlight. Only lefttext, righttext and methode receive
    /// values from the constructor arguments.
    /// </summary>
    class MyLeftTextAndRightTextWithArrowItem : MyGenericView
    {
        public System.Action methode;
        public string lefttext;
        public string righttext;
        public bool disabled;
        public Activity activity;
        public bool hassaldo = false;
        public bool hasbrille = false;
        public bool haswiedervorlage = false;
        public MyLeftTextAndRightTextWithArrowItem(string lefttext, string righttext, System.Action methode)
        {
            this.lefttext = lefttext;
            this.righttext = righttext;
            this.methode = methode;
            this.disabled = disabled;
            this.activity = activity;
            this.hassaldo = hassaldo;
            this.hasbrille = hasbrille;
        }
        public override int get_layout()
        {
            return Resource.Layout.mylist_halftextarrow;
        }

        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView lefttextview = convertView.FindViewById<TextView>(Resource.Id.mylistsaldolefttext);
            lefttextview.SetText(this.lefttext, TextView.BufferType.Normal);

            TextView righttextview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowrighttext);
            righttextview.SetText(this.righttext, TextView.BufferType.Normal);

                 // The list has no default entry, so outside the pressed and focused states no
                 // drawable matches and the background is empty. It is set on convertView itself
                 // rather than on an inner layout.
                 StateListDrawable states = new StateListDrawable();
                 states.AddState(new int[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
                 states.AddState(new int[] { Android.Resource.Attribute.StateFocused }, new ColorDrawable(new Android.Graphics.Color(254, 188, 36)));
                 convertView.SetBackgroundDrawable(states);
            
             
            return convertView;
        }
    }
    /// <summary>
    /// Header row showing one text. It reports not enabled.
    /// </summary>
    class MyPlainHeaderItem : MyGenericView
    {
        string title;
        public MyPlainHeaderItem(string title)
        {
            this.title = title;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_headerplaintext;
        }
        public override View GetView(View convertView)
        {
            TextView headertitleview = convertView.FindViewById<TextView>(Resource.Id.headercellplaintext);
            headertitleview.SetText(this.title, TextView.BufferType.Normal);
            return convertView;
        }
        public override bool is_enabled()
        {
            return false;
        }
    }
    /// <summary>
    /// Single line of text that reports not enabled and puts an empty touch handler on its layout.
    /// </summary>
    class MySimpleTextItem : MyGenericView
    {
        string title = "";
        public MySimpleTextItem(string title)
        {
            this.title = title;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_simpletext;
        }
        public override bool is_enabled()
        {
            return false;

        }
        /// <summary>
        /// Static, so every instance hands over an equal delegate, which lets the removal in
        /// GetView match a subscription made by any instance.
        /// </summary>
        public static void on_not_selectable_touch(object sender, EventArgs e)
        {

        }
        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            textview.SetText(this.title, TextView.BufferType.Normal);

            LinearLayout layout = convertView.FindViewById<LinearLayout>(Resource.Id.simpletextlayout);
            // Removing before adding keeps exactly one subscription even when GetView runs again
            // on the same layout; removing a handler that is not attached does nothing.
            layout.Touch -= on_not_selectable_touch;
            layout.Touch += on_not_selectable_touch;
            return convertView;
        }
    }

    /// <summary>
    /// Title with a checkmark image that appears only when ischecked is true.
    /// </summary>
    class MyTextCheckItem : MyGenericView
    {
        public string title;
        public bool ischecked;
        public MyTextCheckItem(string title, bool ischecked)
        {
            this.title = title;
            this.ischecked = ischecked;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_checkedtextview;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            textview.SetText(this.title, TextView.BufferType.Normal);


            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            if (ischecked)
            {
                ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylistcheckedimage);
                arrow.SetImageResource(Resource.Drawable.item_check);
            }
            else
            {
                ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylistcheckedimage);
                // Resource id 0 clears the image, so a view that showed the check before shows
                // nothing now.
                arrow.SetImageResource(0);
            }
            return convertView;
        }
    }
    /// <summary>
    /// Same behavior as MyTextCheckItem, but with the layout returned by its own get_layout.
    /// </summary>
    class MyTextCheckItemWithArrow : MyGenericView
    {
        public string title;
        public bool ischecked;
        public MyTextCheckItemWithArrow(string title, bool ischecked)
        {
            this.title = title;
            this.ischecked = ischecked;
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_checkedtextviewwitharrow;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            textview.SetText(this.title, TextView.BufferType.Normal);


            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            if (ischecked)
            {
                ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylistcheckedimage);
                arrow.SetImageResource(Resource.Drawable.item_check);
            }
            else
            {
                ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylistcheckedimage);
                arrow.SetImageResource(0);
            }
            return convertView;
        }
    }
    /// <summary>
    /// Single text with a stored action. The text goes into the view with the sub content id, not
    /// the left text id.
    /// </summary>
    class MyTextArrowItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        public MyTextArrowItem(string title, System.Action methode)
        {
            this.title = title;
            this.methode = methode;

        }

        public override int get_layout()
        {
            return Resource.Layout.view_mylist_textarrow;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowsubcontent);
            textview.SetText(this.title, TextView.BufferType.Normal);
          
            
            
            return convertView;
        }
    }
    /// <summary>
    /// Left and right texts plus the same fixed image used by MyTextGreyTextArrowItem.
    /// </summary>
    class MyTextTextArrowItem : MyGenericView
    {
        public System.Action methode;
        public string title;
        public string righttext;
        public MyTextTextArrowItem(string title, string righttext,System.Action methode)
        {
            this.title = title;
            this.methode = methode;
            this.righttext = righttext;
        }

        public override int get_layout()
        {
            return Resource.Layout.view_mylist_textarrow2;
        }
        public override bool is_enabled()
        {
            return true;
        }
        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowlefttext);
            textview.SetText(this.title, TextView.BufferType.Normal);

            TextView textview2 = convertView.FindViewById<TextView>(Resource.Id.mylisttextarrowrighttext);
            textview2.SetText(this.righttext, TextView.BufferType.Normal);

            RelativeLayout layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            ImageView arrow = convertView.FindViewById<ImageView>(Resource.Id.mylisttextarrowarrow);
            arrow.SetImageResource(Resource.Drawable.enlarge_reduce_width);
            return convertView;
        }
    }
    /// <summary>
    /// Row showing one text that reports not enabled.
    /// </summary>
    class MyHugeTextItem : MyGenericView
    {
        public string text = "";
        public MyHugeTextItem(string text)
        {
            this.text = text;
        }
        public override int get_layout()
        {
            return Resource.Layout.mylist_hugetextview;
        }
        public override bool is_enabled()
        {
            return false;
        }

        public override View GetView(View convertView)
        {
            TextView hugetextview = convertView.FindViewById<TextView>(Resource.Id.hugetextview);
            hugetextview.SetText(this.text, TextView.BufferType.Normal);
            return convertView;
        }
    }

    /// <summary>
    /// Left and right texts in the same layout as MyColoredTextItem. GetView reads neither context
    /// nor alerttitle.
    /// </summary>
    class MyClickableTextItem : MyGenericView
    {
        public string lefttext;
        public string righttext;
        public TextView lefttextview;
        public TextView righttextview;
        RelativeLayout layout;
        Context context;
        public string alerttitle;
        public MyClickableTextItem(Context context, string lefttext, string righttext,string alerttitle)
        {
            this.alerttitle = alerttitle;
            this.context = context;
            this.lefttext = lefttext;
            this.righttext = righttext;
        }
        public override bool is_enabled()
        {           
            return true;         
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_coloredtext;
        }

        public override View GetView(View convertView)
        {
            lefttextview = convertView.FindViewById<TextView>(Resource.Id.lefttextview);
            lefttextview.SetText(lefttext, TextView.BufferType.Normal);
                     

            righttextview = convertView.FindViewById<TextView>(Resource.Id.rigthtextview);
            righttextview.SetText(this.righttext, TextView.BufferType.Normal);

            layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            TextView layouttextview = layout.FindViewById<TextView>(Resource.Id.rigthtextview);
            layouttextview.Text = righttext;
            return convertView;
        }
    }
   
    /// <summary>
    /// Row with left and right texts that can act as a title (white text on blue, not enabled), be
    /// non-selectable, take extra vertical padding, or force black text.
    /// </summary>
    class MyColoredTextItem : MyGenericView
    {
        public System.Action methode;
        public string lefttext;
        public string righttext;
        bool istitle;
        bool isselectable;
        /// <summary>
        /// Zero keeps the layout's padding. Any other value becomes the top and bottom padding, in
        /// pixels.
        /// </summary>
        int height = 0;
        TextView lefttextview;
        TextView righttextview;
        RelativeLayout layout;
        bool blacktextcolor ;
        /// <summary>
        /// Unless given, height defaults to 0 and blacktextcolor to false, so the layout's padding
        /// and the usual title coloring apply.
        /// </summary>
        public MyColoredTextItem(string lefttext, string righttext, bool isselectable, bool istitle, System.Action methode, int height = 0,bool blacktextcolor = false)
        {
            this.lefttext = lefttext;
            this.righttext = righttext;
            this.methode = methode;
            this.istitle = istitle;
            this.isselectable = isselectable;
            this.height = height;
            this.blacktextcolor = blacktextcolor;
        }

        public override bool is_enabled()
        {
            if (istitle)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public override int get_layout()
        {
            return Resource.Layout.view_mylist_coloredtext;
        }

        /// <summary>
        /// Static and empty, so the removal in GetView matches the delegate added by any instance.
        /// </summary>
        public static void on_not_selectable_touch(object sender, EventArgs e)
        {

        }
        public override View GetView(View convertView)
        {
            lefttextview = convertView.FindViewById<TextView>(Resource.Id.lefttextview);
            lefttextview.SetText(this.lefttext, TextView.BufferType.Normal);
            // Black is set here and again in the non-title branch; only the title branch overrides
            // it, with white.
            lefttextview.SetTextColor(new Color(0, 0, 0));

            righttextview = convertView.FindViewById<TextView>(Resource.Id.rigthtextview);
            righttextview.SetText(this.righttext, TextView.BufferType.Normal);

            layout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
            // Clearing first means a selectable row drawn into a view that last showed a
            // non-selectable one does not keep the handler. Removal is harmless when no handler is
            // attached.
            layout.Touch -= on_not_selectable_touch;
            if (istitle)
            {
                lefttextview.SetTextColor(new Color(255, 255, 255));
                // Uses the same blue as MyColoredTextArrowItem's default color. Non-title rows do
                // not set a background here.
                layout.SetBackgroundColor(new Color(75, 155, 209));
            }
            else
            {
                lefttextview.SetTextColor(new Color(0, 0, 0));
            }
            if (!isselectable)
            {
                layout.Touch += on_not_selectable_touch;
            }
            // A height of 12 sets padding (0, 12, 0, 12), which also resets any left and right
            // padding to 0.
            if (height != 0)
            {
                RelativeLayout listlayout = convertView.FindViewById<RelativeLayout>(Resource.Id.mylisttextarrowlayout);
                listlayout.SetPadding(0, height, 0, height);
            }
            // Applied last, so it turns even a title's white text black.
            if (blacktextcolor)
            {
                lefttextview.SetTextColor(new Color(0, 0, 0));
            }
            return convertView;
        }
    }

    /// <summary>
    /// Single text cell with its own layout. The row reports enabled.
    /// </summary>
    class ImpressumView : MyGenericView
    {
        private string text = "";
        public ImpressumView(string text)
        {
            this.text = text;
        }
        public override bool is_enabled()
        {
           return true;
        }
        public override int get_layout()
        {
            return Resource.Layout.impressum_cell;
        }

        public override View GetView(View convertView)
        {
            TextView textview = convertView.FindViewById<TextView>(Resource.Id.impressumtext);
            textview.Text = text;
            return convertView;
        }
    }
}
