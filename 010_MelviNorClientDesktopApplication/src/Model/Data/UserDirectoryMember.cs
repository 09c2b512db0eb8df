using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A member of the user directory (acquaintances, blocked users, approval requests). Members
    /// are known by their e-mail address, compared without regard to case, as their
    /// participants are.
    /// </summary>
    public class UserDirectoryMember : NamedUserBase
    {
        private Guid memberGuid;
        private Guid requesterUserId;
        private string companyName;
        private string departmentName;
        private string jobTitleName;
        private string profilePictureUrl;
        private bool requestFriendship;
        private bool requestBlock;
        private bool isApproved;
        private bool isForParticipant;

        /// <summary>
        /// Null when there is no e-mail address. Lower-casing the address lets two spellings of it
        /// that differ only in case match.
        /// </summary>
        public override object Identifier => Email?.ToLowerInvariant();

        public override UserType UserType => UserType.User;

        /// <summary>
        /// The ID of the directory entry, which the edit, delete and block calls address.
        /// </summary>
        public Guid MemberGuid
        {
            get => memberGuid;
            set => SetProperty(ref memberGuid, value, "MemberGuid");
        }

        public Guid RequesterUserId
        {
            get => requesterUserId;
            set => SetProperty(ref requesterUserId, value, "RequesterUserId");
        }

        public string CompanyName
        {
            get => companyName;
            set => SetProperty(ref companyName, value, "CompanyName");
        }

        public string DepartmentName
        {
            get => departmentName;
            set => SetProperty(ref departmentName, value, "DepartmentName");
        }

        public string JobTitleName
        {
            get => jobTitleName;
            set => SetProperty(ref jobTitleName, value, "JobTitleName");
        }

        public string ProfilePictureUrl
        {
            get => profilePictureUrl;
            set => SetProperty(ref profilePictureUrl, value, "ProfilePictureUrl");
        }

        public bool RequestFriendship
        {
            get => requestFriendship;
            set => SetProperty(ref requestFriendship, value, "RequestFriendship");
        }

        public bool RequestBlock
        {
            get => requestBlock;
            set => SetProperty(ref requestBlock, value, "RequestBlock");
        }

        public bool IsApproved
        {
            get => isApproved;
            set => SetProperty(ref isApproved, value, "IsApproved");
        }

        /// <summary>
        /// True when the member is listed to be added to a meeting as a participant.
        /// </summary>
        public bool IsForParticipant
        {
            get => isForParticipant;
            set => SetProperty(ref isForParticipant, value, "IsForParticipant");
        }

        /// <summary>
        /// The written name, or the e-mail address for a member without a name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var name = base.DisplayName;
                // Null or empty when the member has neither a name nor an e-mail address.
                return string.IsNullOrEmpty(name) ? Email : name;
            }
        }

        /// <summary>
        /// memberGuid, requesterUserId and userId go through ToGuid, so each may be empty but must
        /// otherwise be a GUID.
        /// </summary>
        public static UserDirectoryMember FromMeta(UserDirectoryMemberMeta meta, bool isForParticipant = false)
        {
            var member = new UserDirectoryMember
            {
                MemberGuid = ToGuid(meta.memberGuid),
                RequesterUserId = ToGuid(meta.requesterUserId),
                Email = meta.email,
                FirstName = meta.firstName,
                LastName = meta.lastName,
                CompanyName = meta.companyName,
                DepartmentName = meta.departmentName,
                JobTitleName = meta.jobTitleName,
                ProfilePictureUrl = meta.ThumbnailUri,
                RequestFriendship = meta.requestFriendship,
                RequestBlock = meta.requestBlock,
                IsApproved = meta.isApproved,
                IsForParticipant = isForParticipant
            };
            // A member who is no user of the tenant has no user ID; the entry's ID stands in.
            member.ID = string.IsNullOrEmpty(meta.userId) ? member.MemberGuid : ToGuid(meta.userId);
            return member;
        }

        /// <summary>
        /// Built from a user rather than a directory entry: MemberGuid and RequesterUserId stay
        /// Guid.Empty, and the request and approval flags stay false.
        /// </summary>
        public static UserDirectoryMember FromMeta(UserMeta meta, bool isForParticipant)
        {
            return new UserDirectoryMember
            {
                ID = ToGuid(meta.UserID),
                Email = meta.EMail,
                FirstName = meta.FirstName,
                LastName = meta.LastName,
                CompanyName = meta.CompanyName,
                DepartmentName = meta.DepartmentName,
                JobTitleName = meta.JobTitle,
                ProfilePictureUrl = meta.ThumbnailUri,
                IsForParticipant = isForParticipant
            };
        }

        /// <summary>
        /// Null or empty gives Guid.Empty; any other text that is not a GUID throws
        /// FormatException.
        /// </summary>
        private static Guid ToGuid(string value)
        {
            return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
        }

        /// <summary>
        /// A member without a user ID is sent with a null UserID. The directory fields (MemberGuid,
        /// the request flags, IsApproved) do not travel in a UserMeta.
        /// </summary>
        public override UserMeta ToMeta()
        {
            return new UserMeta
            {
                UserID = ID == Guid.Empty ? null : ID.ToString(),
                EMail = Email,
                FirstName = FirstName,
                LastName = LastName,
                DisplayName = DisplayName,
                CompanyName = CompanyName,
                DepartmentName = DepartmentName,
                JobTitle = JobTitleName,
                ThumbnailUri = ProfilePictureUrl,
                UserType = UserType.ToString()
            };
        }

        /// <summary>
        /// The request that adds a new entry: it carries no entry ID and no block request.
        /// </summary>
        public UserDirectoryEditMeta ToAddMeta()
        {
            return new UserDirectoryEditMeta
            {
                email = Email,
                firstName = FirstName,
                lastName = LastName,
                companyName = CompanyName,
                departmentName = DepartmentName,
                jobTitleName = JobTitleName,
                requestFriendship = RequestFriendship
            };
        }

        /// <summary>
        /// The request that changes an existing entry, addressed by <see cref="MemberGuid"/>.
        /// </summary>
        public UserDirectoryEditMeta ToUpdateMeta()
        {
            // Starts from the add request, so the two requests carry the same name and company
            // fields; only the entry ID and the block flag are added.
            var meta = ToAddMeta();
            meta.memberGuid = MemberGuid.ToString();
            meta.requestBlock = RequestBlock;
            return meta;
        }

        public override void UpdateNewData(UserBase user)
        {
            // The base copies the shared fields first; data of another type stops there.
            base.UpdateNewData(user);
            var member = user as UserDirectoryMember;
            if (member == null)
            {
                return;
            }
            MemberGuid = member.MemberGuid;
            RequesterUserId = member.RequesterUserId;
            CompanyName = member.CompanyName;
            DepartmentName = member.DepartmentName;
            JobTitleName = member.JobTitleName;
            ProfilePictureUrl = member.ProfilePictureUrl;
            RequestFriendship = member.RequestFriendship;
            RequestBlock = member.RequestBlock;
            IsApproved = member.IsApproved;
            // IsForParticipant is taken from the new data as well, so an update can drop a member
            // from, or put it on, the participant list.
            IsForParticipant = member.IsForParticipant;
        }
    }
}
