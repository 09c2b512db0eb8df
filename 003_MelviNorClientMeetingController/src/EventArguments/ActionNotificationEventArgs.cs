/*
 * Parses a dollar-separated action string into event data. The raw text is always kept in
 * ActionContent. When the first segment matches OPEN_REFERENCE_FILE ignoring case, ActionType
 * becomes OpenReferenceFile, and the second segment, if there is one, is converted into FileId.
 */
using System;
using System.Linq;
using MelviNor.Utilities;

namespace MelviNor.Client.MeetingController.EventArguments
{

    public class ActionNotificationEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// 依據給的動作內容參數成員
        /// </summary>
        /// <param name="actionContent"></param>
        public ActionNotificationEventArgs(string actionContent)
        {
            ActionContent = actionContent;
            // Null, empty or whitespace input skips parsing, so ActionType and FileId keep their
            // default values.
            if (!string.IsNullOrWhiteSpace(actionContent))
            {
                string[] splits = actionContent.Split('$');
                if ((splits.Count() > 0))
                {
                    // ToLower makes the match case-insensitive. For example, "OpenReferenceFile$X"
                    // splits into two parts, sets ActionType, and passes "X" to ToGuid for FileId.
                    if (splits[0].ToLower() == OPEN_REFERENCE_FILE)
                    {
                        ActionType = CommonActionType.OpenReferenceFile;
                        if (splits.Count() > 1)
                        {
                            FileId = splits[1].ToGuid();
                        }
                    }
                }
            }
        }
        #endregion
        #region Properties        
        /// <summary>
        /// 檔案ID
        /// </summary>
        public Guid FileId { get; private set; }
        /// <summary>
        /// 動作內容
        /// </summary>
        public string ActionContent { get; private set; }
        /// <summary>
        /// 動作類型
        /// </summary>
        public CommonActionType ActionType { get; private set; }
        #endregion
        /// <summary>
        /// 開啟參考檔
        /// </summary>
        public const string OPEN_REFERENCE_FILE = "openreferencefile";
    }
}
