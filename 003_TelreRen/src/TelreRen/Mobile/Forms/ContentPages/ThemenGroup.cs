/*
 * Builds grouped lists of Thema items for display, one group for each selected class returned by
 * DBController. Each group is titled with the class name, plus the localized filter when a filter
 * is given. Every Thema is stamped with that filter. Both factories assign a new list to the
 * shared static field and return it, differing only in the flags passed to GetKlassenAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms.ContentPages
{
	public class ThemenGroup : ItemObservableCollection<Thema>
	{
		public string Title
		{
			get;
			private set;
		}

		private static List<ThemenGroup> themenGruppen;

		/// <summary>
		/// The constructor is private, so groups are created only through the static factories.
		/// </summary>
		private ThemenGroup(string title)
		{
			Title = title;
		}

		public static async Task<List<ThemenGroup>> GetThemen(string filter)
		{

			themenGruppen = new List<ThemenGroup>();


			var klassen = await DBController.GetKlassenAsync(true, false);

			foreach (var klasse in klassen)
			{
				if (klasse.Selected)
				{
					ThemenGroup themenGroup;
					// IsNullOrWhiteSpace also catches empty and whitespace-only filters, so a
					// filter of "  " yields just the class name.
					if (string.IsNullOrEmpty(filter) || string.IsNullOrWhiteSpace(filter))
					{
						themenGroup = new ThemenGroup(klasse.Name);
					}
					else
					{ 
						// Example: class "B" with filter "x" gives the title "B - " followed by
						// the localized text for "x".
						themenGroup = new ThemenGroup(klasse.Name + " - " + L10n.Localize(filter));
					}

					foreach (var thema in klasse.Themen)
					{
						// Overwrites any earlier Filter value on the same Thema object that is
						// taken from klasse.Themen.
						thema.Filter = filter;
						themenGroup.Add(thema);
					}

					themenGruppen.Add(themenGroup);
				}
			}

			return themenGruppen;
		}

	    public static async Task<List<ThemenGroup>> GetFehlerpunkteThemen(string filter)
	    {
	        themenGruppen = new List<ThemenGroup>();


	        // Same grouping as GetThemen, but the two flags passed to DBController are swapped.
	        var klassen = await DBController.GetKlassenAsync(false, true);
	        foreach (var klasse in klassen)
	        {
	            if (klasse.Selected)
	            {
	                ThemenGroup themenGroup;
	                if (string.IsNullOrEmpty(filter) || string.IsNullOrWhiteSpace(filter))
	                {
	                    themenGroup = new ThemenGroup(klasse.Name);
	                }
	                else
	                {
	                    themenGroup = new ThemenGroup(klasse.Name + " - " + L10n.Localize(filter));
	                }

	                foreach (var thema in klasse.Themen)
	                {
	                    thema.Filter = filter;
	                    themenGroup.Add(thema);
	                }

	                themenGruppen.Add(themenGroup);
	            }
	        }

	        return themenGruppen;
	    }
    }
}
