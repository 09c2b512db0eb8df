/*
 * Serializable page of results, holding one page's items alongside the total item count and page
 * count, which callers set with no cross-checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Utilities
{
    [Serializable]
    [DataContract]
    public class PagedItems<T>
    {
        [DataMember]
        public IList<T> Items { get; set; }
        [DataMember]
        public int TotalItemCount { get; set; }
        [DataMember]
        public int PageCount { get; set; }
    }
}
