using System;
using System.Collections.Generic;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The quota limits a refused request names, in the order the server gave them. Causes the
    /// client does not know are left out; no causes give an empty list.
    /// </summary>
    public class QuotaLimitResponseStatus
    {
        public List<QuotaLimitCause> Causes { get; private set; }

        public QuotaLimitResponseStatus(QuotaLimitReponseMeta meta)
        {
            Causes = new List<QuotaLimitCause>();
            if (meta == null || meta.Causes == null)
            {
                return;
            }

            foreach (var cause in meta.Causes)
            {
                QuotaLimitCause value;
                if (Enum.TryParse(cause, true, out value))
                {
                    Causes.Add(value);
                }
            }
        }
    }
}
