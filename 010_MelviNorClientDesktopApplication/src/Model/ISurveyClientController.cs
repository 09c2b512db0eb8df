/*
 * Survey contract for a meeting or room. Four asynchronous requests start a question, end it, show
 * its summary or close that summary, and matching events carry the question Guid. Raise methods
 * relay answers, error responses and the option limit message.
 */
using System;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController.EventArguments;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal interface ISurveyClientController
    {
        event EventHandler<Guid> StartSurveyNotification;
        event EventHandler<Guid> EndSurveyNotification;
        event EventHandler<Guid> ShowSummaryNotification;
        event EventHandler<Guid> CloseSummaryNotification;

        /// <summary>
        /// Each request takes the question id and returns its own response argument type.
        /// </summary>
        Task<StartSurveyResponseEventArgs> StartSurveyRequestAsync(Guid questionId);
        Task<EndSurveyResponseEventArgs> EndSurveyRequestAsync(Guid questionId);
        Task<ShowSummaryResponseEventArgs> ShowSummaryRequestAsync(Guid questionId);
        Task<CloseSummaryResponseEventArgs> CloseSummaryRequestAsync(Guid questionId);

        /// <summary>
        /// Context values: the meeting or room id, and facilitator, room-origin and closed-room
        /// flags.
        /// </summary>
        string MeetingOrRoomID { get; }
        bool IsFacilitator { get; }
        bool IsFromRoom { get; }
        bool IsClosedRoom { get; }
        /// <summary>
        /// Raise methods take arguments that are already built; each error method pairs with one
        /// request's response type.
        /// </summary>
        void RaiseAnswerNotification(AnswerResultNotificationEventArgs args);
        void RaiseStartSurveyErrorResponseNotification(StartSurveyResponseEventArgs args);
        void RaiseEndSurveyErrorResponseNotification(EndSurveyResponseEventArgs args);
        void RaiseShowSummaryErrorResponseNotification(ShowSummaryResponseEventArgs args);
        void RaiseCloseSummaryErrorResponseNotification(CloseSummaryResponseEventArgs args);
        void RaiseMaxSelectableOptionReachedNotification(string msg);

    }
}
