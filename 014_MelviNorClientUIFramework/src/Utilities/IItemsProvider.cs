/*
 * Paged item source contract: total count, then a slice by start index and length.
 */
using System.Collections.Generic;

namespace MelviNor.Client.UIFramework.Utilities
{
    public interface IItemsProvider<T>
    {
        int FetchCount();

        IList<T> FetchRange(int startIndex, int count);
    }
}
