using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// What a participant CSV file gave: its entries, the users the server found for them, and
    /// the entries that are no valid user (kept as guests by their text).
    /// </summary>
    public class CSVParticipantData
    {
        public CSVType CSVInputType { get; set; } = CSVType.email;

        public ObservableCollection<CSVParticipant> CSVFileUserList { get; } = new ObservableCollection<CSVParticipant>();

        public List<User> CsvUserDetailsList { get; } = new List<User>();

        public List<Guest> InvalidUserList { get; } = new List<Guest>();

        /// <summary>
        /// Takes the users the server found for the entries.
        /// </summary>
        public CSVParticipantData FromMeta(CSVUserDetailMeta meta)
        {
            if (meta.UserDetails != null)
            {
                CsvUserDetailsList.AddRange(meta.UserDetails.Select(User.FromMeta));
            }
            return this;
        }
    }
}
