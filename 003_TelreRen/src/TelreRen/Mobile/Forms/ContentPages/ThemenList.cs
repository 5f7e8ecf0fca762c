/*
 * Wraps one topic group's topics in a single titled list, returned inside a one-element list, with
 * the filter set on every topic. The title is the group name, plus the localized filter when the
 * filter is not blank.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public class ThemenList : ItemObservableCollection<Thema>
    {       
        public string Title { get; private set; }
        private static List<ThemenList> themenListe;

        private ThemenList(string title)
        {
            Title = title;
        }

        public static async Task<List<ThemenList>> GetThemen(ThemenGruppe gruppe, string filter)
        {
            themenListe = new List<ThemenList>();
            
            ThemenList tl;
            // A null, empty or whitespace filter gives just the group name, not "name - " plus a
            // localized blank.
            if(string.IsNullOrEmpty(filter) || string.IsNullOrWhiteSpace(filter))
            {
                tl = new ThemenList(gruppe.Bezeichnung);
            }
            else
            {
                tl = new ThemenList(gruppe.Bezeichnung + " - " + L10n.Localize(filter));
            }
            
            foreach(Thema t in gruppe.Themen)
            {
                t.Filter = filter;
                tl.Add(t);
            }
            themenListe.Add(tl);
            
            return themenListe;
        }
    }
}
