/*
 * Builds grouped lists of topic groups, one per selected class, titled with the class name and,
 * when a filter is given, its localized form. Each call replaces the static list with a fresh one,
 * which holds the latest result until the next call. GetThemen loads every group's topics before
 * adding it, while GetFehlerpunkteThemenGruppen only sets the filter. The two ask DBController for
 * classes with opposite flag pairs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms.ContentPages
{
    public class ThemenGruppenList: ItemObservableCollection<ThemenGruppe>
    {
        public string Title { get; private set; }
        private static List<ThemenGruppenList> themenGruppenListe;

        private ThemenGruppenList(string title)
        {
            Title = title;
        }

        public static async Task<List<ThemenGruppenList>> GetThemenGruppen(string filter)
        {
            themenGruppenListe = new List<ThemenGruppenList>();
            List<Klasse> klassen = await DBController.GetKlassenAsync(true, false);

            foreach (Klasse k in klassen)
            {
                if (k.Selected)
                {
                    ThemenGruppenList tgl;
                    // IsNullOrWhiteSpace also covers null and empty, so a filter of " " gives the
                    // bare class name instead of "Name - " plus a localized blank.
                    if(string.IsNullOrEmpty(filter) || string.IsNullOrWhiteSpace(filter))
                    {
                        tgl = new ThemenGruppenList(k.Name);
                    }
                    else
                    {
                        tgl = new ThemenGruppenList(k.Name + " - " + L10n.Localize(filter));
                    }
                    // The filter is set before GetThemen is awaited, and groups are processed one
                    // after another in class order.
                    foreach(ThemenGruppe tg in k.ThemenGruppen)
                    {
                        tg.Filter = filter;
                        await tg.GetThemen();
                        tgl.Add(tg);
                    }
                    themenGruppenListe.Add(tgl);
                }
            }            
            
            return themenGruppenListe;
        }

        public static async Task<List<ThemenGruppenList>> GetFehlerpunkteThemenGruppen(string filter)
        {
            themenGruppenListe = new List<ThemenGruppenList>();
            // The flags are the reverse of GetThemen's call, (false, true) instead of (true,
            // false).
            List<Klasse> klassen = await DBController.GetKlassenAsync(false, true);

            foreach (Klasse k in klassen)
            {
                if (k.Selected)
                {
                    ThemenGruppenList tgl;
                    if(string.IsNullOrEmpty(filter) || string.IsNullOrWhiteSpace(filter))
                    {
                        tgl = new ThemenGruppenList(k.Name);
                    }
                    else
                    {
                        tgl = new ThemenGruppenList(k.Name + " - " + L10n.Localize(filter));
                    }
                    // Unlike GetThemen, no topics are loaded here; each group is added with only
                    // its filter set.
                    foreach(ThemenGruppe tg in k.ThemenGruppen)
                    {
                        tg.Filter = filter;
                        tgl.Add(tg);
                    }
                    themenGruppenListe.Add(tgl);
                }
            }

            return themenGruppenListe;
        }
    }
}
