/*
 * Scroll viewer that exposes, as a bindable dependency property, whether horizontal scrolling has
 * reached its right end, recomputed on every scroll change.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class PageGuideScrollViewer : ScrollViewer
    {
        public PageGuideScrollViewer()
        {
        }

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            // When the content fits, ScrollableWidth is 0, so offset 0 already counts as the end.
            // The flag is set before the base call so that ScrollChanged listeners see the new
            // value.
            if (this.HorizontalOffset >= this.ScrollableWidth)
            {
                this.IsHorizontalScrollAtEnd = true;
            }
            else
            {
                this.IsHorizontalScrollAtEnd = false;
            }

            base.OnScrollChanged(e);
        }

        public bool IsHorizontalScrollAtEnd
        {
            get { return (bool)GetValue(IsHorizontalScrollAtEndProperty); }
            set { SetValue(IsHorizontalScrollAtEndProperty, value); }
        }

        public static readonly DependencyProperty IsHorizontalScrollAtEndProperty =
            DependencyProperty.Register("IsHorizontalScrollAtEnd", typeof(bool), typeof(PageGuideScrollViewer), new FrameworkPropertyMetadata(false));
    }
}
