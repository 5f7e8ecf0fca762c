/*
 * Builds the color-selection page in code. InitializeComponent fills the page resources with label
 * styles that place a label in a grid column, and sets the title and page style. It then lays the
 * profile picker and the correct- and wrong-answer labels into a four-column grid with star widths
 * 3:2:1:1, inside a scroll view. The helpers supply localized text and theme-aware text color
 * bindings.
 */
using TelreRen.Mobile.Forms.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
	public partial class FarbauswahlXamlPage : ContentPage
	{
		Picker Farbprofilpicker;
		Label RightRichtigColorLabel, FarRightRichtigColorLabel, RightFalschColorLabel, FarRightFalschColorLabel;

		void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			resources.Add("rtlGridFarRightStyle", LabelStyle(3, LayoutOptions.EndAndExpand));
			resources.Add("rtlGridRightStyle", LabelStyle(2, LayoutOptions.EndAndExpand));
			resources.Add("rtlGridMiddleTextStyle", LabelStyle(1, LayoutOptions.StartAndExpand));
			resources.Add("rtlGridMiddleStyle", LabelStyle(1, LayoutOptions.EndAndExpand));
			resources.Add("rtlGridLeftStyle", LabelStyle(0, LayoutOptions.FillAndExpand, TextAlignment.End, new Thickness(0, 0, 30, 0)));
			resources.Add("rtlGridLeftTextStyle", LabelStyle(0, LayoutOptions.FillAndExpand, TextAlignment.Start));
			resources.Add("ltrGridFarRightStyle", LabelStyle(0, LayoutOptions.FillAndExpand));
			resources.Add("ltrGridRightStyle", LabelStyle(1, LayoutOptions.EndAndExpand));
			resources.Add("ltrGridMiddleTextStyle", LabelStyle(2, LayoutOptions.StartAndExpand));
			resources.Add("ltrGridMiddleStyle", LabelStyle(2, LayoutOptions.EndAndExpand));
			resources.Add("ltrGridLeftStyle", LabelStyle(3, LayoutOptions.StartAndExpand, TextAlignment.Start, new Thickness(30, 0, 0, 0)));
			resources.Add("ltrGridLeftTextStyle", LabelStyle(3, LayoutOptions.StartAndExpand, TextAlignment.End));

			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Title = Translate("Farbauswahl");
			Style = (Style)Application.Current.Resources["PageDefault"];
			Resources = resources;

			var grid = new Grid();
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var profileLabel = new Label { Text = Translate("WaehleFarbprofil") };
			Grid.SetRow(profileLabel, 0);
			profileLabel.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridLeftStyle");
			profileLabel.VerticalTextAlignment = TextAlignment.Center;
			grid.Children.Add(profileLabel);

			Farbprofilpicker = new Picker();
			Grid.SetRow(Farbprofilpicker, 0);
			Farbprofilpicker.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridMiddleTextStyle");
			Farbprofilpicker.WidthRequest = 100;
			Farbprofilpicker.SetBinding(Picker.TitleColorProperty, PrimaryTextColor());
			grid.Children.Add(Farbprofilpicker);

			RightRichtigColorLabel = new Label { Text = Translate("RichtigeAntwort") };
			Grid.SetRow(RightRichtigColorLabel, 1);
			RightRichtigColorLabel.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridLeftStyle");
			grid.Children.Add(RightRichtigColorLabel);

			FarRightRichtigColorLabel = new Label { Text = "                                    " };
			Grid.SetRow(FarRightRichtigColorLabel, 1);
			FarRightRichtigColorLabel.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridMiddleTextStyle");
			grid.Children.Add(FarRightRichtigColorLabel);

			RightFalschColorLabel = new Label { Text = Translate("FalscheAntwort") };
			Grid.SetRow(RightFalschColorLabel, 2);
			RightFalschColorLabel.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridLeftStyle");
			grid.Children.Add(RightFalschColorLabel);

			FarRightFalschColorLabel = new Label { Text = "                                    " };
			Grid.SetRow(FarRightFalschColorLabel, 2);
			FarRightFalschColorLabel.SetDynamicResource(VisualElement.StyleProperty, "LanguageGridMiddleTextStyle");
			grid.Children.Add(FarRightFalschColorLabel);

			var stack = new StackLayout { Orientation = StackOrientation.Vertical };
			stack.Children.Add(grid);

			Content = new ScrollView
			{
				BackgroundColor = Color.Transparent,
				Content = stack
			};
		}

		static string Translate(string key)
		{
			// Evaluates the translation markup extension outside XAML, passing no service
			// provider, and casts its result to string.
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		static BindingBase PrimaryTextColor()
		{
			var themeBinding = new AppThemeBindingExtension
			{
				Light = Application.Current.Resources["TextPrimaryColor"],
				Dark = Application.Current.Resources["TextPrimaryColorDark"]
			};
			// Supplies Label.TextColorProperty as the target, so the extension resolves its light
			// and dark values against that property.
			var services = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
			services.Add(typeof(IProvideValueTarget), new Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] { themeBinding }, Label.TextColorProperty, null));
			return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(services);
		}

		static Style LabelStyle(int column, LayoutOptions horizontalOptions, TextAlignment? textAlignment = null, Thickness? margin = null)
		{
			var style = new Style(typeof(Label));
			style.Setters.Add(new Setter { Property = Grid.ColumnProperty, Value = column });
			style.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = horizontalOptions });
			if (textAlignment.HasValue)
				style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = textAlignment.Value });
			if (margin.HasValue)
				style.Setters.Add(new Setter { Property = View.MarginProperty, Value = margin.Value });
			// Each style gets its own binding from a fresh PrimaryTextColor call. When both
			// optional arguments are given, the style has five setters.
			style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = PrimaryTextColor() });
			return style;
		}
	}
}
