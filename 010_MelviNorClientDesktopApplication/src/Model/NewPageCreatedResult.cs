/*
 * Outcome of creating a note page: a success flag, the new page's GUID and the resulting list of
 * page GUIDs.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.Client.Desktop.Application.Model
{
    class NewPageCreatedResult
    {
        public bool IsCreatedSuccessfully { get; set; }

        public IEnumerable<Guid> PageGuidList { get; set; }

        public Guid NewPageGuid { get; set; }
    }
}
