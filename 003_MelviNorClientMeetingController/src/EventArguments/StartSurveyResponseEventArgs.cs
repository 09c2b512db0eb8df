/*
 * Carries the StartSurveyRequestResult returned for a start-survey request. The constructor
 * assigns the enum without any check, and the private setter keeps it fixed once the event object
 * exists.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 開始問卷回應事件參數
    /// </summary>
    public class StartSurveyResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="operationResult">操作結果</param>
        public StartSurveyResponseEventArgs(StartSurveyResponse.StartSurveyRequestResult operationResult)
        {
            OperationResult = operationResult;
        }

        #region Properties

        /// <summary>
        /// 操作結果
        /// </summary>
        public StartSurveyResponse.StartSurveyRequestResult OperationResult { get; private set; }

        #endregion
    }
}
