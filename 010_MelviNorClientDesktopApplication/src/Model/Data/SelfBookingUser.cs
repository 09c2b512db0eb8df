using System;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A guest who booked (or pre-booked) a seat in a self-booking meeting, with the remarks
    /// the organizer keeps on the booking. ID is the guest's ID.
    /// </summary>
    public class SelfBookingUser : UserBase
    {
        private string name;
        private string kana;
        private string phoneNumber;
        private SelfBookingStatus selfBookingStatus;
        private string remarks1;
        private string remarks2;

        /// <summary>
        /// A guest is identified by the ID alone.
        /// </summary>
        public override object Identifier => ID;

        public override UserType UserType => UserType.Guest;

        public override string DisplayName => Name;

        public string Name { get => name; set => SetProperty(ref name, value); }

        public string Kana { get => kana; set => SetProperty(ref kana, value); }

        public string PhoneNumber { get => phoneNumber; set => SetProperty(ref phoneNumber, value); }

        public SelfBookingStatus SelfBookingStatus { get => selfBookingStatus; set => SetProperty(ref selfBookingStatus, value); }

        public string Remarks1 { get => remarks1; set => SetProperty(ref remarks1, value); }

        public string Remarks2 { get => remarks2; set => SetProperty(ref remarks2, value); }

        /// <summary>
        /// Only "booked" (in any case) counts as booked; every other status is a pre-booking.
        /// </summary>
        public static SelfBookingUser FromMeta(SelfBookingParticipantMeta meta)
        {
            return new SelfBookingUser
            {
                ID = string.IsNullOrEmpty(meta.UserId) ? Guid.Empty : new Guid(meta.UserId),
                Name = meta.Name,
                Kana = meta.Kana,
                Email = meta.Email,
                PhoneNumber = meta.PhoneNumber,
                SelfBookingStatus = SelfBookingStatusResponse.Booked.ToString().Equals(meta.Status, StringComparison.OrdinalIgnoreCase)
                    ? SelfBookingStatus.Booked
                    : SelfBookingStatus.Prebooked,
                Remarks1 = meta.Remarks1,
                Remarks2 = meta.Remarks2
            };
        }

        /// <summary>
        /// The guest's name fills both GuestName and DisplayName, and the type is always Guest.
        /// Kana, phone, status and remarks are left out.
        /// </summary>
        public override UserMeta ToMeta()
        {
            return new UserMeta
            {
                UserID = ID.ToString(),
                GuestName = Name,
                DisplayName = Name,
                EMail = Email,
                UserType = UserType.ToString()
            };
        }

        /// <summary>
        /// Remarks are sent on their own, apart from ToMeta.
        /// </summary>
        public static SelfBookingParticipantRemarksMeta ToRemarksMeta(SelfBookingUser user)
        {
            return new SelfBookingParticipantRemarksMeta
            {
                Remarks1 = user.Remarks1,
                Remarks2 = user.Remarks2
            };
        }

        /// <summary>
        /// Both remarks are replaced, null values included.
        /// </summary>
        public void UpdateRemarksFromMeta(SelfBookingParticipantRemarksMeta meta)
        {
            Remarks1 = meta.Remarks1;
            Remarks2 = meta.Remarks2;
        }
    }
}
