namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A user known by a first and a last name, written as <see cref="User.GetDisplayName"/>
    /// writes them.
    /// </summary>
    public abstract class NamedUserBase : UserBase
    {
        private string firstName;
        private string lastName;

        public string FirstName
        {
            get => firstName;
            // DisplayName is derived from both names, so a change raises it too.
            set { if (SetProperty(ref firstName, value, "FirstName")) OnPropertyChanged("DisplayName"); }
        }

        public string LastName
        {
            get => lastName;
            set { if (SetProperty(ref lastName, value, "LastName")) OnPropertyChanged("DisplayName"); }
        }

        public override string DisplayName => User.GetDisplayName(FirstName, LastName);

        public override void UpdateNewData(UserBase user)
        {
            // Names are copied only from another named user. Other UserBase kinds leave them as
            // they were.
            base.UpdateNewData(user);
            var named = user as NamedUserBase;
            if (named != null)
            {
                FirstName = named.FirstName;
                LastName = named.LastName;
            }
        }
    }
}
