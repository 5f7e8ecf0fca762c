using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

namespace TelreRen.CustomTable
{
    /// <summary>
    /// One list of sections, each a title row followed by the rows of its own adapter.
    /// </summary>
    public class SeparatedListAdapter : BaseAdapter
    {
        Activity context;
        List<KeyValuePair<string, IListAdapter>> sections = new List<KeyValuePair<string, IListAdapter>>();

        public SeparatedListAdapter(Activity context)
        {
            this.context = context;
        }

        public void AddSection(string title, IListAdapter adapter)
        {
            sections.Add(new KeyValuePair<string, IListAdapter>(title, adapter));
        }

        public override int Count
        {
            get { return sections.Sum(s => s.Value.Count + 1); }
        }

        // Finds the section of position; index is -1 for its title row.
        KeyValuePair<string, IListAdapter> Find(int position, out int index)
        {
            foreach (var s in sections)
            {
                if (position <= s.Value.Count)
                {
                    index = position - 1;
                    return s;
                }
                position -= s.Value.Count + 1;
            }
            index = -2;
            return default(KeyValuePair<string, IListAdapter>);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            var s = Find(position, out int i);
            return i >= 0 ? s.Value.GetItem(i) : null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            var s = Find(position, out int i);
            return i >= 0 && s.Value.IsEnabled(i);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var s = Find(position, out int i);
            if (i >= 0)
                return s.Value.GetView(i, null, parent);
            return new TextView(context) { Text = s.Key };
        }
    }
}
