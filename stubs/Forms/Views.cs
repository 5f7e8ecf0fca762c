// Stand-in for MR.Gestures, FFImageLoading.Forms, Plugin.HtmlLabel, MediaManager and ZXing.Net.Mobile.Forms views (no renderer; QR encoded with ZXing.Net).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class PanEventArgs : EventArgs { public Point Velocity { get; set; } public Point TotalDistance { get; set; } public Point DeltaDistance { get; set; } }

    public class ContentPage : Xamarin.Forms.ContentPage
    {
        public event EventHandler<PanEventArgs> Panning, Panned;

        /// <summary>A horizontal swipe of dx points (the driver's touch screen).</summary>
        public void Swipe(double dx)
        {
            var e = new PanEventArgs { Velocity = new Point(dx * 10, 0), TotalDistance = new Point(dx, 0), DeltaDistance = new Point(dx, 0) };
            Panning?.Invoke(this, e);
            Panned?.Invoke(this, e);
        }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
    }
}

namespace Plugin.HtmlLabel
{
    public class HtmlLabel : Label { public HtmlLabel() { TextType = TextType.Html; } }
}

namespace MediaManager.Forms
{
    public enum VideoAspectMode { None, AspectFit, AspectFill }
    public class VideoView : View
    {
        public object Source { get; set; }
        public bool ShowControls { get; set; }
        public VideoAspectMode VideoAspect { get; set; }
    }
}

namespace MediaManager
{
    public class CrossMediaManager
    {
        public static CrossMediaManager Current { get; } = new CrossMediaManager();
        public Task Pause() { Console.WriteLine("[media] pause"); return Task.CompletedTask; }
        public Task Stop() { Console.WriteLine("[media] stop"); return Task.CompletedTask; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    using ZXing;
    using ZXing.Common;

    public class ZXingBarcodeImageView : Image
    {
        string value;
        public BarcodeFormat BarcodeFormat { get; set; }
        public EncodingOptions BarcodeOptions { get; set; } = new EncodingOptions();
        /// <summary>The encoded symbol (dark modules true).</summary>
        public BitMatrix Matrix { get; private set; }
        public string BarcodeValue
        {
            get => value;
            set { this.value = value; Matrix = new MultiFormatWriter().encode(value, BarcodeFormat, 0, 0); }
        }
    }
}
