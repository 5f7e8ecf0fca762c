/*
 * A content view that attaches a ToggleBehavior to itself and copies that behavior's IsToggled
 * value into its own two-way bindable IsToggled property. Every change to that property raises
 * Toggled with the new value. Changes reported by the behavior are ignored while the view is
 * disabled.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public class ToggleBase : ContentView
    {
        public ToggleBase()
        {
            var behavior = new ToggleBehavior();
            behavior.PropertyChanged += OnToggleBehaviorPropertyChanged;
            Behaviors.Add(behavior);
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        protected void OnToggleBehaviorPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only behavior-driven changes are blocked when disabled; setting IsToggled directly
            // or through a binding still raises Toggled.
            if (IsEnabled && args.PropertyName == "IsToggled")
            {
                IsToggled = ((ToggleBehavior)sender).IsToggled;
            }
        }

        /// <summary>
        /// Toggled fires from this property-changed callback, which runs only when the stored value
        /// actually changes, so assigning the same value twice raises one event.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create("IsToggled", typeof(bool), typeof(ToggleBase), false, BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
            EventHandler<ToggledEventArgs> handler = ((ToggleBase)bindable).Toggled;

            if (handler != null)
            {
                handler(bindable, new ToggledEventArgs((bool)newValue));
            }
        });

        public bool IsToggled
        {
            set { SetValue(IsToggledProperty, value); }
            get { return (bool)GetValue(IsToggledProperty); }
        }
    }
}
