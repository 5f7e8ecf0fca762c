// Stand-in for MR.Gestures, FFImageLoading.Forms, Plugin.HtmlLabel, MediaManager and ZXing.Net.Mobile.Forms views (no renderer; QR encoded with ZXing.Net).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class PanEventArgs : EventArgs { public Point Velocity { get; } public Point TotalDistance { get; } public Point DeltaDistance { get; } }

    public class ContentPage : Xamarin.Forms.ContentPage
    {
#pragma warning disable CS0067
        public event EventHandler<PanEventArgs> Panning, Panned;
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
    public enum VideoAspectMode { AspectFit }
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
