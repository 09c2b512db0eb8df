/*
 * Keeps one sorted column and direction, marks the header with a SortingAdorner, and sorts on the
 * property named by the header's Tag. Example: clicking header A sorts ascending, clicking A again
 * sorts descending, and clicking B starts ascending on B.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace MelviNor.Client.UIFramework.Behaviors
{
    public class Sorting
    {
        private System.ComponentModel.ListSortDirection _sortDirection;
        private GridViewColumnHeader _sortColumn;

        private string SetAdorner(object columnHeader)
        {
            if (!(columnHeader is GridViewColumnHeader headerClicked))
            {
                return null;
            }

            if (_sortColumn != null)
            {
                AdornerLayer oldAdornerLayer = AdornerLayer.GetAdornerLayer(_sortColumn);
                try
                {
                    // Removes the first adorner on the previous header; if that header has none,
                    // the thrown exception is swallowed and the new adorner is still added.
                    oldAdornerLayer.Remove(oldAdornerLayer.GetAdorners(_sortColumn)[0]);
                }
                catch
                { }
            }

            if (_sortColumn == headerClicked)
            {
                _sortDirection = _sortDirection == System.ComponentModel.ListSortDirection.Ascending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
            }
            else
            {
                _sortColumn = headerClicked;
                _sortDirection = System.ComponentModel.ListSortDirection.Ascending;
            }

            var adorner = new SortingAdorner(headerClicked, _sortDirection);
            AdornerLayer.GetAdornerLayer(headerClicked).Add(adorner);

            return _sortColumn.Tag.ToString();
        }

        public void Sort(object columnHeader, System.Windows.Data.CollectionView list)
        {
            string sortedHeader = SetAdorner(columnHeader);
            // Headers whose Tag contains "File" still get the adorner and direction toggle, but
            // the list order stays unchanged.
            if (sortedHeader.Contains("File"))
            {
                return;
            }
            // DeferRefresh makes the clear and the add cause a single refresh when it is disposed.
            using (list.DeferRefresh())
            {
                list.SortDescriptions.Clear();
                list.SortDescriptions.Add(new System.ComponentModel.SortDescription(sortedHeader, _sortDirection));
            }
        }
    }
}
