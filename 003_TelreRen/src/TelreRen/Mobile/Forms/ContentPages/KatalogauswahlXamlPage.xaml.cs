/*
 * Lets the user pick a catalog version from a picker and switch to it. The constructor adds one
 * validity-range entry per version, in list order, so a picker index maps straight back into
 * _versionen. The selection handler compares the chosen entry with the student's current
 * VersionId. It calls Sync.ChangeKatalog only on a real change, and only when the tap lock is
 * acquired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelreRen.Mobile.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public partial class KatalogauswahlXamlPage : ContentPage, ITapLock
    {
        
        public TapLockVars TapLockVars { get; set; }

        List<Version> _versionen;

        public KatalogauswahlXamlPage(List<Version> versionen)
        {
            InitializeComponent();
            _versionen = versionen;
            // iOS reacts when the picker closes and Android on every index change. Other platforms
            // get no handler, so selecting there never switches catalogs.
            if (Device.RuntimePlatform == "iOS")
            {
                Katalogpicker.Unfocused += OnKatalogSelected;
            }
            if (Device.RuntimePlatform == "Android")
            {
                Katalogpicker.SelectedIndexChanged += OnKatalogSelected;
            }
            int index = 0;
            foreach (var v in _versionen)
            {
                var datum = $"Version gültig ab : {v.gueltigAb.ToString("d")} - {v.gueltigBis.ToString("d")}";
                Katalogpicker.Items.Add(datum);
                // Preselects the current version. On Android this already fires OnKatalogSelected,
                // which then does nothing because the IDs match.
                if (v.ID.Equals(Schueler.Instance.VersionId))
                {
                    Katalogpicker.SelectedIndex = index;
                }
                index++;
            }
        }

        public void OnKatalogSelected(object sender, EventArgs args)
        {
            // SelectedIndex is -1 while nothing is selected, for example when no version matched
            // the current VersionId.
            if (Katalogpicker.SelectedIndex < 0)
            {
                return;
            }
            var newKatalog = _versionen.ElementAt(Katalogpicker.SelectedIndex);
            if (!newKatalog.ID.Equals(Schueler.Instance.VersionId))
            {
                ChangeKatalog(newKatalog);
                
            }
        }
        
        async private void ChangeKatalog(Version newkatalog)
        {      
            // If the lock can't be acquired, the change is dropped, not queued.
            if (this.AcquireTapLock())
            {
                await Sync.ChangeKatalog(newkatalog.VersionsNr);
                this.ReleaseTapLock();

            }
        }
    }
}
