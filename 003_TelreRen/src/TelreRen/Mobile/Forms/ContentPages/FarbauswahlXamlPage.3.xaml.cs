/*
 * Fills the profile picker with the name of every Farbschema enum member, after
 * InitializeComponent has created the picker.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FarbauswahlXamlPage : ContentPage
	{
		public FarbauswahlXamlPage()
		{
			InitializeComponent();
			foreach( var fs in Enum.GetNames( typeof(Farbschema) ) )
			{
				Farbprofilpicker.Items.Add(fs);
			}
		}
	}
}
