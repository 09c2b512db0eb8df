using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The panel where the survey questions of a meeting or room are written before it takes
    /// place: the survey list in its Create view, over a survey controller with no meeting behind
    /// it.
    /// </summary>
    internal class SurveyCreatePanelViewModel : ModelBase
    {
        private bool isVisible;
        private RelayCommand closeCommand;

        public SurveyCreatePanelViewModel(Repository repository, Guid meetingOrRoomId, bool isFromRoom, bool isRoomClosed)
        {
            var surveyClientController = new DefaultSurveyClientController()
            {
                MeetingOrRoomID = meetingOrRoomId.ToString(),
                IsFacilitator = true,
                IsFromRoom = isFromRoom,
                IsClosedRoom = isRoomClosed
            };
            // The list shows from the start; the list itself hides it while a question is set.
            SurveyQuestionListVM = new SurveyQuestionListViewModel(repository, surveyClientController, SurveyViewType.Create) { IsVisible = true };
            SurveyQuestionListVM.Close += SurveyQuestionListVM_Close;
            SurveyQuestionListVM.GetSurveyQuestionLists();
        }

        public SurveyQuestionListViewModel SurveyQuestionListVM { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = new RelayCommand(p => IsVisible = false)); }
        }

        private void SurveyQuestionListVM_Close(object sender, EventArgs e)
        {
            IsVisible = false;
        }

        protected override void OnDispose()
        {
            SurveyQuestionListVM.Close -= SurveyQuestionListVM_Close;
            SurveyQuestionListVM.Dispose();
            base.OnDispose();
        }
    }
}
