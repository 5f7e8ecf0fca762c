/*
 * A XAML frame and label form a tappable view, and its setters push size, colour, text and image
 * name into those elements.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TelreRen.Mobile.Forms.ContentViews
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ButtonWithImageView : ContentView
  {
    public event EventHandler OnClicked;

    public ButtonWithImageView()
    {
      // Creates frame, textlabel and HiddenImageName, which every property setter writes to.
      InitializeComponent();
    }

    public void OnTapped(object sender, EventArgs args)
    {
      if ( OnClicked != null ) {
        // Passes on the tap's own sender, not this view.
        OnClicked(sender, args);
      }
    }

    public int Viewheight
    {
      set { frame.HeightRequest = value; }
    }

    public int Viewwidth
    {
      set { frame.WidthRequest = value; }
    }

    public string Imagename
    {
      set { HiddenImageName.Text = value; }
    }

    public string ViewBackgroundColor
    {
      // Color.FromHex parses a hex string such as "#FF0000".
      set { frame.BackgroundColor = Color.FromHex(value); }
    }

    public string Text
    {
      get { return textlabel.Text; }
      set { textlabel.Text = value; }
    }
  }
}
