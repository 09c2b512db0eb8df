/*
 * Holds the result of a meeting key request and maps it to and from REST metadata. FromMeta reads
 * the URL and the nested Setting of a response, while ToMeta writes only the settings, so the URL
 * does not travel back. The client type goes out lowercased and is parsed case-insensitively, so a
 * round trip restores it.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// 会議鍵要求結果。
    /// </summary>
    public class MeetingKey : ModelBase
    {
        private string url;
        private string pin;
        private bool? userAllowed;
        private int? maxKeyGuestNumber;
        private ClientTypeMeetingKey clientType;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeetingKey"/> class.
        /// モデルのインスタンス生成
        /// </summary>
        public MeetingKey()
        {
        }

        /// <summary>
        /// URL
        /// </summary>
        public string URL { get => url; set => SetProperty(ref url, value); }

        /// <summary>
        /// PIN
        /// </summary>
        public string Pin { get => pin; set => SetProperty(ref pin, value); }

        ///<summary>
        /// 会議出席ゲストへの会議鍵発行を許可する設定
        /// </summary>
        public bool? UserAllowed { get => userAllowed; set => SetProperty(ref userAllowed, value); }

        /// <summary>
        /// 予約一覧で表示する会議鍵出席ゲストの最大数
        /// </summary>
        public int? MaxKeyGuestNumber { get => maxKeyGuestNumber; set => SetProperty(ref maxKeyGuestNumber, value); }

        /// <summary>
        /// ゲストの参加形態
        /// </summary>
        public ClientTypeMeetingKey ClientType { get => clientType; set => SetProperty(ref clientType, value); }


        public static MeetingKey FromMeta(MeetingKeyResponseMeta meta)
        {
            // meta.Setting is dereferenced for each setting, so a response without it throws
            // NullReferenceException.
            MeetingKey meetingKey = new MeetingKey
            {
                URL = meta.Url,
                Pin = meta.Setting.Pin,
                UserAllowed = meta.Setting.UserAllowed,
                MaxKeyGuestNumber = meta.Setting.MaxKeyGuestNum
            };
            // If parsing fails, ClientType keeps the enum's default (zero) value.
            if (Enum.TryParse(meta.Setting.ClientType, true, out ClientTypeMeetingKey parseClientType))
            {
                meetingKey.ClientType = parseClientType;
            }

            return meetingKey;
        }

        public static MeetingKeyMeta ToMeta(MeetingKey meetingKey)
        {
            return new MeetingKeyMeta
            {
                Pin = meetingKey.Pin,
                UserAllowed = meetingKey.UserAllowed,
                MaxKeyGuestNum = meetingKey.MaxKeyGuestNumber,
                ClientType = meetingKey.ClientType.ToString().ToLower()
            };
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: the URL, PIN and nullable values go into a new
            // instance of the same runtime type.
            MeetingKey clone = (MeetingKey)MemberwiseClone();
            clone.ClientType = ClientType;
            return clone;
        }
    }
}
