using System.Collections.Generic;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Whether the signed-in account may be used, and if not, the steps still required (device
    /// registration, licence agreement, password update), in the order the server gives them.
    /// </summary>
    public class ActivationStatus
    {
        public bool Activated { get; set; }

        public List<string> Causes { get; private set; }

        public static ActivationStatus FromMeta(ActivationStatusMeta meta)
        {
            return new ActivationStatus
            {
                Activated = meta.Activated,
                Causes = meta.Causes == null ? new List<string>() : new List<string>(meta.Causes)
            };
        }
    }
}
