namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// One entry of a participant CSV file: a user name or an e-mail address, as the file's
    /// input type says. Entries that differ only in case are the same entry.
    /// </summary>
    public class CSVParticipant : IdentifiableModelBase<string>
    {
        private string participantUserKeyWord;

        public override string Identifier => Participant_User_KeyWord?.ToLowerInvariant();

        public string Participant_User_KeyWord
        {
            get => participantUserKeyWord;
            set => SetProperty(ref participantUserKeyWord, value);
        }
    }
}
