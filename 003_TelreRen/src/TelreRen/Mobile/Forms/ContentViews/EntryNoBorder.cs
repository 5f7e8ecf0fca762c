/*
 * Entry subclass that adds no behaviour; its constructor is empty.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentViews
{
    public class EntryNoBorder : Entry
    {
        public EntryNoBorder()
        {          
        }
    }
}
