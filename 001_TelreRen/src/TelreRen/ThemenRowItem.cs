/*
 * A list row for a topic with a title, a subtitle, a background gradient drawn from uicolor and an
 * arrow icon whose image depends on whether the row is enabled. GetView fills the view it is
 * given. For enabled rows it attaches a touch handler that brightens the gradient on press, runs
 * methode on release and restores the normal gradient on cancel; disabled rows get the other arrow
 * image and no handler.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace TelreRen
{
	class ThemenRowItem:TelreRen.CustomTable.ThemenBasicView
	{
        /// <summary>
        /// Called when an enabled row with a color receives a touch release.
        /// </summary>
        public Action methode;
		public string title;
		public string content;
		public BribeVo.Color uicolor;
        bool isenabled;
        public ThemenRowItem(bool isenabled,string title,string content,BribeVo.Color uifarbe,Action methode)
		{
			// Name mirrors title and can only be set here.
			this.title =Name= title;
			this.content = content;
			this.uicolor = uifarbe;
            this.methode = methode;
            this.isenabled = isenabled;
		}

        public string Name
        {
            get;
            private set;
        }

        public bool IsSelectable
        {
            get;
            set;
        }

        public override bool is_enabled()
        {
            return isenabled;
        }

        /// <summary>
        /// Draws a top-to-bottom gradient that is lighter at both edges than in the middle: with
        /// RGB 100,50,0 the edges are 120,70,20 and the center stays 100,50,0. If building the
        /// lighter color throws, end keeps the base color and the gradient is flat. With a null
        /// uicolor the existing background is kept.
        /// </summary>
        private void setBackground(RelativeLayout layout)
        {
            if (uicolor != null)
            {
                var start = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                var end = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                try
                {
                    end = new Android.Graphics.Color(uicolor.R + 20, uicolor.G + 20, uicolor.B + 20);
                }
                catch { }
                int[] color = { end.ToArgb(), start.ToArgb(), end.ToArgb() };
                GradientDrawable draw = new GradientDrawable(GradientDrawable.Orientation.TopBottom, color);
                layout.SetBackgroundDrawable(draw);
            }
        }

		public override View GetView (View convertView)
		{
			TextView text1 = convertView.FindViewById<TextView>(Resource.Id.text1);
			text1.SetText(title,TextView.BufferType.Normal);
			TextView text2= convertView.FindViewById<TextView>(Resource.Id.text2);
			text2.SetText(content,TextView.BufferType.Normal);
			RelativeLayout background=convertView.FindViewById<RelativeLayout>(Resource.Id.background);
			setBackground(background);
            ImageView imgview=convertView.FindViewById<ImageView>(Resource.Id.arrowimg);
            if (!isenabled)
            {
                imgview.SetImageResource(Resource.Drawable.entypesperrenpfeil);
            }
            else
            {
                imgview.SetImageResource(Resource.Drawable.entypespfeil);
            }

            // Only enabled rows react to touch, and nothing happens when uicolor is null: a press
            // sets the edges to +40 and the middle to +50, a release runs methode without
            // restoring the gradient, and a cancel restores it through setBackground.
            if (isenabled) {
                background.Touch += new EventHandler<View.TouchEventArgs>((object o, View.TouchEventArgs args) =>
                {
                    Console.WriteLine("Touch " + title);
                    if (uicolor != null)
                    {
                        if (args.Event.Action == MotionEventActions.Down)
                        {
                            var start = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                            var end = new Android.Graphics.Color(uicolor.R, uicolor.G, uicolor.B);
                            try
                            {
                                start = new Android.Graphics.Color(uicolor.R + 50, uicolor.G + 50,
                                                                   uicolor.B + 50);
                                end = new Android.Graphics.Color(uicolor.R + 40, uicolor.G + 40,
                                                                 uicolor.B + 40);
                            }
                            catch
                            {
                            }
                            int[] color = { end.ToArgb(), start.ToArgb(), end.ToArgb() };
                            GradientDrawable draw = new GradientDrawable
                                (GradientDrawable.Orientation.TopBottom, color);
                            background.SetBackgroundDrawable(draw);
                        }
                        else if (args.Event.Action == MotionEventActions.Up)
                        {
                            methode();
                        }
                        else if (args.Event.Action == MotionEventActions.Cancel)
                        {
                            setBackground(background);
                        }
                    }
                });
            }
			return convertView;
		}

		/// <summary>
		/// Layout resource for this row type; GetView looks up text1, text2, background and
		/// arrowimg in the given view.
		/// </summary>
		public override int Layout {
			get {
				return Resource.Layout.AuswertungThemenRow;
			}
		}
	}

}
