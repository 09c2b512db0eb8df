/*
 * Wraps one bookmark as a list item with selection and drag flags. Each setter goes through
 * SetProperty, so bindings are notified when values change. Equals compares items by their wrapped
 * bookmarks rather than by the items themselves.
 */
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
	class BookmarkListItemViewModel : ModelBase
	{
        public BookmarkListItemViewModel(BookmarkBase bookmarkBase)
        {
            StartObserve(bookmarkBase);
        }

        private BookmarkBase bookmarkDetail;
        public BookmarkBase BookmarkDetail 
        {
            get
            {
                return bookmarkDetail;
            }
            set
            {
                SetProperty(ref bookmarkDetail, value);
            }
        }

        private bool isSelected;

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				SetProperty(ref isSelected, value);
			}
		}

        private bool isDraggable;
        public bool IsDraggable
        {
            get
            {
                return isDraggable;
            }
            set
            {
                
                SetProperty(ref isDraggable, value);
            }
        }

        void StartObserve(BookmarkBase bookmarkBase)
        {
            BookmarkDetail = bookmarkBase;
        }


		/// <summary>
		/// Two items are equal when their BookmarkDetail values compare equal with ==, whatever
		/// their flags are.
		/// </summary>
		public bool Equals(BookmarkListItemViewModel other)
		{
			return this.BookmarkDetail == other.BookmarkDetail;
		}
	}
}
