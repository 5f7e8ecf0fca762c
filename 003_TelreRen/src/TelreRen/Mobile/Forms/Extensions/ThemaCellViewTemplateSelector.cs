/*
 * Returns the right-to-left Thema cell template when Schueler.Instance.Sprache is exactly "AR",
 * otherwise the normal one. Both templates are created once per selector and the item itself is
 * not inspected.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Extensions
{
    class ThemaCellViewTemplateSelector: DataTemplateSelector
    {
        private readonly DataTemplate CellViewTemplate;
        private readonly DataTemplate RTLCellViewTemplate;

        public ThemaCellViewTemplateSelector()
        {
            CellViewTemplate = new DataTemplate(typeof(ContentViews.ThemaCellView));
            RTLCellViewTemplate = new DataTemplate(typeof(ContentViews.RTLThemaCellView));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Sprache is read on each call rather than once in the constructor, so a language
            // change affects later selections.
            if (Schueler.Instance.Sprache == "AR")
            {
                return RTLCellViewTemplate;
            }
            else
            {   
                return CellViewTemplate;
            } 
        }
    }
}
