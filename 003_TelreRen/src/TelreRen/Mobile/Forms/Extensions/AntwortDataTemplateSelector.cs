/*
 * Chooses the view that shows an Antwort item. An item whose Typ is Text gets a text view, and
 * every other Typ gets the multiple-choice view. Each has a right-to-left variant, used when
 * Schueler.Instance.Sprache equals "AR". The four templates are built once and shared by all
 * items.
 */
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Extensions
{
	public class AntwortDataTemplateSelector : DataTemplateSelector
	{
		private readonly DataTemplate TextAntwortTemplate;
        private readonly DataTemplate RTLTextAntwortTemplate;
        private readonly DataTemplate MultipleChoiceAntwortTemplate; 
        private readonly DataTemplate RTLMultipleChoiceAntwortTemplate;

        /// <summary>
        /// Building the templates once means repeated selections return the same template objects
        /// instead of new ones for every row.
        /// </summary>
        public AntwortDataTemplateSelector()
		{
			TextAntwortTemplate = new DataTemplate(typeof(TelreRen.Mobile.Forms.ContentViews.TextAntwortView));
            RTLTextAntwortTemplate = new DataTemplate(typeof(TelreRen.Mobile.Forms.ContentViews.TextAntwortViewRTL));
            MultipleChoiceAntwortTemplate = new DataTemplate(typeof(ContentViews.MultipleChoiceAntwortView));
            RTLMultipleChoiceAntwortTemplate = new DataTemplate(typeof(ContentViews.MultipleChoiceAntwortViewRTL));

        }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
            // A null item gets no template at all.
            if (item == null)
            {
                return null;
            }

            // The cast throws InvalidCastException for an item that is not an Antwort. Any Typ
            // other than Text falls through to the multiple-choice branch.
            if (((Antwort)item).Typ == AnswerType.Text)
			{ 
                // The comparison is ordinal and case-sensitive, so a value of "ar" gets the
                // left-to-right view.
                if (Schueler.Instance.Sprache == "AR")
                {
                    return RTLTextAntwortTemplate;
                }
                else
                {
                    return TextAntwortTemplate;
                }
            } 
            else
			{ 
                if (Schueler.Instance.Sprache == "AR")
                {
                    return RTLMultipleChoiceAntwortTemplate;
                }
                else
                {
                    return MultipleChoiceAntwortTemplate;
                }

            }
		}
	} 
}
