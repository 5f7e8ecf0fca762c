/*
 * Chooses the statistics cell template for a Thema row: the right-to-left variant when
 * Schueler.Instance.Sprache is exactly "AR", otherwise the normal one. Both are created once, and
 * every row gets the same template whatever the item.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Extensions
{
    class ThemaStatistikCellViewTemplateSelector: DataTemplateSelector
    {
        private readonly DataTemplate CellViewStatistikTemplate;
        private readonly DataTemplate RTLCellViewStatistikTemplate;

        public ThemaStatistikCellViewTemplateSelector()
        {
            CellViewStatistikTemplate = new DataTemplate(typeof(ContentViews.ThemaStatistikCellView));
            RTLCellViewStatistikTemplate = new DataTemplate(typeof(ContentViews.RTLThemaStatistikCellView));

        }

        /// <summary>
        /// The check is case-sensitive, so "ar" or "Ar" selects the left-to-right template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (Schueler.Instance.Sprache == "AR")
            {
                return RTLCellViewStatistikTemplate;
            }
            else
            {
                return CellViewStatistikTemplate;
            }
        }
    }
}
