using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using TelreRen.Mobile.Forms.ContentViews;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.ContentPages
{
    /// <summary>
    /// Pager of the question scrollers: each FrageView lies one width left (PageIndex &lt; 0),
    /// centred (0) or right (&gt; 0); Pages is kept in the order of the children.
    /// </summary>
    public class PageScrollerControl : Layout<View>
    {
        public ObservableCollection<FrageView> Pages { get; } = new ObservableCollection<FrageView>();

        public PageScrollerControl()
        {
            Pages.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move) return;
                foreach (View v in e.OldItems ?? new View[0]) Children.Remove(v);
                int i = e.NewStartingIndex;
                foreach (View v in e.NewItems ?? new View[0]) Children.Insert(Math.Min(i++, Children.Count), v);
            };
        }

        public int NumberOfPages => Pages.Count;
        public FrageView CurrentPage => Pages.FirstOrDefault(p => p.PageIndex == 0);
        public FrageView FirstPage => Pages.FirstOrDefault();
        public FrageView LastPage => Pages.LastOrDefault();

        public Rectangle GetBoundsWithFactorX(int factor) => GetBoundsWithX(factor * Width);
        public Rectangle GetBoundsWithX(double x) => new Rectangle(x, 0, Width, Height);

        public Task AnimateToPageIndex(bool animated)
        {
            foreach (var page in Pages.ToList())
            {
                if (animated) page.AnimateTo();
                else page.Layout(GetBoundsWithFactorX(Math.Sign(page.PageIndex)));
            }
            return Task.CompletedTask;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (var page in Pages)
                LayoutChildIntoBoundingRegion(page, new Rectangle(x + Math.Sign(page.PageIndex) * width, y, width, height));
        }
    }
}
