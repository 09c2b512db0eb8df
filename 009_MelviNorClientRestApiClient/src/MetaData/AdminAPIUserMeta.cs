using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
	/// <summary>
	/// User meta
	/// </summary>
	[DataContract]
	public class AdminAPIUserMeta : BaseMetaData
	{
		/// <summary>
		/// User ID
		/// </summary>
		[DataMember(Name = "userId", IsRequired = false, EmitDefaultValue = false)]
		public string UserId;

		/// <summary>
		/// User name (unique in the database)
		/// </summary>
		[DataMember(Name = "userName", IsRequired = false, EmitDefaultValue = false)]
		public string UserName;

		/// <summary>
		/// first name
		/// </summary>
		[DataMember(Name = "firstName", IsRequired = false, EmitDefaultValue = false)]
		public string FirstName;

		/// <summary>
		/// last name
		/// </summary>
		[DataMember(Name = "lastName", IsRequired = false, EmitDefaultValue = false)]
		public string LastName;

		/// <summary>
		/// first name furigana
		/// </summary>
		[DataMember(Name = "firstNameKana", IsRequired = false, EmitDefaultValue = false)]
		public string FirstNameKana;

		/// <summary>
		/// last name furigana
		/// </summary>
		[DataMember(Name = "lastNameKana", IsRequired = false, EmitDefaultValue = false)]
		public string LastNameKana;

		/// <summary>
		/// email address
		/// </summary>
		[DataMember(Name = "email", IsRequired = false, EmitDefaultValue = false)]
		public string Email;

		/// <summary>
		/// language 
		/// </summary>
		[DataMember(Name = "language", IsRequired = false, EmitDefaultValue = false)]
		public string Language;

		/// <summary>
		/// UserMaxDevices 
		/// </summary>
		[DataMember(Name = "userMaxDevices", IsRequired = false, EmitDefaultValue = false)]
		public int? UserMaxDevices;

		/// <summary>
		/// UserMaxDiskSpace 
		/// </summary>
		[DataMember(Name = "userMaxDiskSpace", IsRequired = false, EmitDefaultValue = false)]
		public int? UserMaxDiskSpace;

		/// <summary>
		/// UserRole 
		/// </summary>
		[DataMember(Name = "userRole", IsRequired = false, EmitDefaultValue = false)]
		public string UserRole;

		/// <summary>
		/// password
		/// </summary>
		[DataMember(Name = "password", IsRequired = false, EmitDefaultValue = false)]
		public string Password;

		/// <summary>
		/// has password expired 
		/// </summary>
		[DataMember(Name = "hasPasswordExpired", IsRequired = false, EmitDefaultValue = false)]
		public bool HasPasswordExpired;

		/// <summary>
		/// whether allow double booking or not
		/// </summary>
		[DataMember(Name = "allowDoubleBooking", IsRequired = false, EmitDefaultValue = false)]
		public bool? AllowDoubleBooking;

		/// <summary>
		/// companyId
		/// </summary>
		[DataMember(Name = "companyId", IsRequired = false, EmitDefaultValue = false)]
		public string CompanyId;

		/// <summary>
		/// departmentId
		/// </summary>
		[DataMember(Name = "departmentId", IsRequired = false, EmitDefaultValue = false)]
		public string DepartmentId;

		/// <summary>
		/// positionId
		/// </summary>
		[DataMember(Name = "positionId", IsRequired = false, EmitDefaultValue = false)]
		public string PositionId;

		/// <summary>
		/// jobTitleId
		/// </summary>
		[DataMember(Name = "jobTitleId", IsRequired = false, EmitDefaultValue = false)]
		public string JobTitleId;

		/// <summary>
		/// locationId
		/// </summary>
		[DataMember(Name = "locationId", IsRequired = false, EmitDefaultValue = false)]
		public string LocationId;

		/// <summary>
		/// whether user is active or not
		/// </summary>
		[DataMember(Name = "active", IsRequired = false, EmitDefaultValue = false)]
		public bool? Active;

		/// <summary>
		/// Create object from JSON
		/// </summary>
		/// <param name="jsonString">JSON string</param>
		/// <returns>AdminAPIUserMeta</returns>
		public static AdminAPIUserMeta FromJSON(String jsonString)
		{
			// Every member has EmitDefaultValue false, so null members and a false HasPasswordExpired
			// are left out when serialized; Active, AllowDoubleBooking and the limits are nullable,
			// so a set false or zero is sent and only an unset one is left out.
			return BaseMetaData.FromJSON<AdminAPIUserMeta>(jsonString);
		}
	}
}
