/*
 * Picks one of two menu templates, both built once in the constructor, without looking at the
 * item: the right-to-left one when Schueler.Instance.Sprache is exactly "AR", otherwise the
 * left-to-right one.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Extensions
{
	class LernenMasterPageSelector : DataTemplateSelector
	{
		private readonly DataTemplate CellViewTemplate;
        private readonly DataTemplate RTLCellViewTemplate;

        public LernenMasterPageSelector()
		{
			CellViewTemplate = new DataTemplate(typeof(ContentViews.FrageMasterMenu));
            RTLCellViewTemplate = new DataTemplate(typeof(ContentViews.FrageRTLMasterMenu));

        }

		/// <summary>
		/// Because the item is ignored, every row in a list gets the same template for a given
		/// language.
		/// </summary>
		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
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
