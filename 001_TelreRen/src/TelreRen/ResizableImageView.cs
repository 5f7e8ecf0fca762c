/*
 * Image view that, once it has a drawable, takes exactly the width and height offered by its
 * parent's measure specs and ignores the image's own size and aspect ratio; without a drawable it
 * uses ImageView's normal measuring.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace TelreRen

{
    public class ResizableImageView : ImageView
    { 
        public ResizableImageView(Context context, IAttributeSet set)
            : base(context, set)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Drawable d = Drawable;

            if (d != null)
            {
                int width = MeasureSpec.GetSize(widthMeasureSpec);
                int height = MeasureSpec.GetSize(heightMeasureSpec);
                SetMeasuredDimension(width, height);
            }
            else {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            }
        }
    }
}
