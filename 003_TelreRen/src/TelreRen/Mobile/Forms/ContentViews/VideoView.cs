/*
 * A video view that holds no playback logic itself. It exposes a bindable file source string and a
 * scale factor. Its Start and Stop methods only call whatever delegates have been assigned to
 * StartAction and StopAction, and do nothing while those are null.
 */
using System;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public class VideoView : View
    {
        public static readonly BindableProperty FileSourceProperty =
            BindableProperty.Create(
                propertyName: "FileSource",
                returnType: typeof(string),
                declaringType: typeof(VideoView),
                defaultValue: String.Empty);

        public static readonly BindableProperty VideoScaleProperty =
            BindableProperty.Create(
                propertyName: "VideoScale",
                returnType: typeof(double),
                declaringType: typeof(VideoView),
                defaultValue: (double)1.77);

        /// <summary>
        /// These are plain public fields, not bindable properties, so assigning them raises no
        /// change notification, and Start or Stop called before assignment is silently a no-op.
        /// </summary>
        public Action StopAction;
        public Action StartAction;

        public string FileSource
        {
            get { return (string)GetValue(FileSourceProperty); }
            set { SetValue(FileSourceProperty, value); }
        }

        public void Stop()
        {
            if (StopAction != null)
                StopAction();
        }

        public void Start()
        {
            if (StartAction != null)
                StartAction();
        }

        public double VideoScale
        {
            get { return (double)GetValue(VideoScaleProperty); }
            set { SetValue(VideoScaleProperty, value); }
        }
    }
}
