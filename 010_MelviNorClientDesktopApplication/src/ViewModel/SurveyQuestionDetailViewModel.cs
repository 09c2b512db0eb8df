using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One survey question in a panel, in one of the survey views: written (Create), answered
    /// (Answer), or looked at by the organizer (Setting, View), who can start and end the survey,
    /// open its results and delete it. The question is sent to the meeting or the room the survey
    /// controller belongs to.
    /// </summary>
    internal class SurveyQuestionDetailViewModel : AbstractSurveyViewModel
    {
        private const int DefaultOptionCount = 2;

        private readonly SurveyQuestionMeta questionMeta;
        private string title;
        private string description;
        private short maxSelectableOptions;
        private bool anonymous;
        private bool facilitatorRequired;
        private bool isExecuting;
        private RelayCommand addOptionCommand;
        private RelayCommand removeOptionCommand;
        private RelayCommand createCommand;
        private RelayCommand answerCommand;
        private RelayCommand selectOptionCommand;
        private RelayCommand startSurveyCommand;
        private RelayCommand endSurveyCommand;
        private RelayCommand viewSummaryCommand;
        private RelayCommand deleteCommand;
        private RelayCommand closeCommand;

        public event EventHandler CreatedQuestionNotification;
        public event EventHandler IsDeletedNotification;
        public event EventHandler<Guid> ViewSummaryGraph;

        public SurveyQuestionDetailViewModel(SurveyQuestion surveyQuestion, SurveyViewType surveyViewType, ISurveyClientController surveyClientController, IAPIService apiService)
            : base(surveyClientController, apiService)
        {
            SurveyQuestion = surveyQuestion;
            SurveyViewType = surveyViewType;
            // IsAcceptingAnswers is read from this meta, taken once at construction.
            questionMeta = surveyQuestion.ToMeta();

            title = questionMeta.Title;
            description = questionMeta.Description;
            maxSelectableOptions = questionMeta.MaxSelectableOptions;
            anonymous = questionMeta.Anonymous;
            facilitatorRequired = questionMeta.FacilitatorRequired;
            // A missing option list counts as empty. Options are shown in Number order whatever
            // order the meta holds them in.
            Options = new ObservableCollection<SurveyOptionViewModel>((questionMeta.Options ?? new List<SurveyOptionMeta>())
                .OrderBy(o => o.Number)
                .Select(o => new SurveyOptionViewModel() { Number = o.Number, Label = o.Label, TextInputAllowed = o.TextInputAllowed }));
            // A new question starts with two empty options and single choice. The empty labels
            // keep CreateCommand disabled until both are filled in.
            if (SurveyViewType == SurveyViewType.Create && Options.Count == 0)
            {
                for (int i = 0; i < DefaultOptionCount; i++)
                {
                    AddOption();
                }

                maxSelectableOptions = 1;
            }

            IsVisible = true;
        }

        public SurveyQuestion SurveyQuestion { get; private set; }

        public SurveyViewType SurveyViewType { get; private set; }

        public ObservableCollection<SurveyOptionViewModel> Options { get; private set; }

        public bool IsEditable
        {
            get { return SurveyViewType == SurveyViewType.Create || SurveyViewType == SurveyViewType.Edit; }
        }

        public bool IsAcceptingAnswers
        {
            get { return questionMeta.IsAcceptingAnswers; }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        public short MaxSelectableOptions
        {
            get { return maxSelectableOptions; }
            set { SetProperty(ref maxSelectableOptions, value); }
        }

        public bool Anonymous
        {
            get { return anonymous; }
            set { SetProperty(ref anonymous, value); }
        }

        public bool FacilitatorRequired
        {
            get { return facilitatorRequired; }
            set { SetProperty(ref facilitatorRequired, value); }
        }

        private bool IsExecuting
        {
            get { return isExecuting; }
            set
            {
                // Set without a change check, so every set re-queries CanExecute of all commands.
                isExecuting = value;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public ICommand AddOptionCommand
        {
            get { return addOptionCommand ?? (addOptionCommand = new RelayCommand(p => AddOption(), p => IsEditable)); }
        }

        /// <summary>
        /// Removes the option given as parameter and numbers the others again from 1.
        /// </summary>
        public ICommand RemoveOptionCommand
        {
            get
            {
                return removeOptionCommand ?? (removeOptionCommand = new RelayCommand(p =>
                {
                    // The remaining options are numbered again without gaps. Removing 2 of 1, 2, 3
                    // leaves 1, 2.
                    Options.Remove(p as SurveyOptionViewModel);
                    short number = 1;
                    foreach (var option in Options)
                    {
                        option.Number = number++;
                    }

                    // The limit is lowered so it never exceeds the option count. For example, 3 of
                    // 3 becomes 2 after a removal. CanExecute keeps at least one option.
                    if (MaxSelectableOptions > Options.Count)
                    {
                        MaxSelectableOptions = (short)Options.Count;
                    }
                }, p => IsEditable && p is SurveyOptionViewModel && Options.Count > 1));
            }
        }

        /// <summary>
        /// Creates the question in the meeting or the room.
        /// </summary>
        public ICommand CreateCommand
        {
            get
            {
                return createCommand ?? (createCommand = new RelayCommand(async p =>
                {
                    IsExecuting = true;
                    var meta = CreateMetaFromInput();
                    // A question in a room goes to the room endpoint; otherwise MeetingOrRoomID is
                    // taken as a meeting.
                    AsyncResult<SurveyQuestionMeta> result = SurveyClientController.IsFromRoom
                        ? await APIService.CreateQuestionForMeetingRoom(meta, SurveyClientController.MeetingOrRoomID)
                        : await APIService.CreateQuestion(meta, SurveyClientController.MeetingOrRoomID);
                    IsExecuting = false;
                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.Survey_Label, result.Exception);
                        return;
                    }

                    EventHandlerHelper.RaiseEvent(CreatedQuestionNotification, this);
                }, p => SurveyViewType == SurveyViewType.Create && !IsExecuting && !string.IsNullOrWhiteSpace(Title) &&
                        Options.Count > 0 && Options.All(o => !string.IsNullOrWhiteSpace(o.Label)) &&
                        MaxSelectableOptions >= 1 && MaxSelectableOptions <= Options.Count));
            }
        }

        /// <summary>
        /// Chooses the option given as parameter; more than the question allows is refused with a
        /// notice.
        /// </summary>
        public ICommand SelectOptionCommand
        {
            get
            {
                return selectOptionCommand ?? (selectOptionCommand = new RelayCommand(p =>
                {
                    var option = (SurveyOptionViewModel)p;
                    // Deselecting is always allowed, even when the limit is reached.
                    if (option.IsSelected)
                    {
                        option.IsSelected = false;
                        return;
                    }

                    // With a single choice, picking an option replaces the earlier one instead of
                    // being refused.
                    if (MaxSelectableOptions == 1)
                    {
                        foreach (var other in Options)
                        {
                            other.IsSelected = false;
                        }
                    }
                    else if (Options.Count(o => o.IsSelected) >= MaxSelectableOptions)
                    {
                        SurveyClientController.RaiseMaxSelectableOptionReachedNotification(string.Format(Strings.Survey_Answer_MaxSelectableOption, MaxSelectableOptions));
                        return;
                    }

                    option.IsSelected = true;
                }, p => SurveyViewType == SurveyViewType.Answer && p is SurveyOptionViewModel));
            }
        }

        /// <summary>
        /// Sends the chosen options as this participant's answer.
        /// </summary>
        public ICommand AnswerCommand
        {
            get
            {
                return answerCommand ?? (answerCommand = new RelayCommand(async p =>
                {
                    // Checked here rather than in CanExecute, so the user is told why nothing was
                    // sent.
                    if (!Options.Any(o => o.IsSelected))
                    {
                        await DialogManager.ShowMessageAsync(Strings.Survey_Answer_NoOptionSelected);
                        return;
                    }

                    IsExecuting = true;
                    var answer = new SurveyQuestionMeta()
                    {
                        QuestionID = SurveyQuestion.QuestionId.ToString(),
                        Answer = Options.Where(o => o.IsSelected)
                            .Select(o => new SurveyOptionAnswerMeta() { Number = o.Number, Text = o.TextInputAllowed ? o.AnswerText : null })
                            .ToList()
                    };
                    string questionId = SurveyQuestion.QuestionId.ToString();
                    AsyncResult<bool> result = SurveyClientController.IsFromRoom
                        ? await APIService.PostQuestionAnswerForMeetingRoom(answer, SurveyClientController.MeetingOrRoomID, questionId)
                        : await APIService.PostQuestionAnswer(answer, SurveyClientController.MeetingOrRoomID, questionId);
                    IsExecuting = false;
                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.Survey_Label, result.Exception);
                        return;
                    }

                    // The panel closes only after a successful answer; after an error it stays
                    // open to send again.
                    await DialogManager.ShowMessageAsync(Strings.Survey_Answer_Submitted);
                    IsVisible = false;
                    RaiseIsClosed();
                }, p => SurveyViewType == SurveyViewType.Answer && !IsExecuting));
            }
        }

        public ICommand StartSurveyCommand
        {
            get
            {
                return startSurveyCommand ?? (startSurveyCommand = new RelayCommand(async p =>
                {
                    IsExecuting = true;
                    var result = await SurveyClientController.StartSurveyRequestAsync(SurveyQuestion.QuestionId);
                    IsExecuting = false;
                    // Only failures are reported; a successful start gives no notice here.
                    if (result.OperationResult != ProtoBuf.Message.StartSurveyResponse.StartSurveyRequestResult.Success)
                    {
                        SurveyClientController.RaiseStartSurveyErrorResponseNotification(result);
                    }
                }, p => IsFacilitator && SurveyViewType == SurveyViewType.Setting && !IsExecuting));
            }
        }

        public ICommand EndSurveyCommand
        {
            get
            {
                return endSurveyCommand ?? (endSurveyCommand = new RelayCommand(async p =>
                {
                    IsExecuting = true;
                    var result = await SurveyClientController.EndSurveyRequestAsync(SurveyQuestion.QuestionId);
                    IsExecuting = false;
                    if (result.OperationResult != ProtoBuf.Message.EndSurveyResponse.EndSurveyRequestResult.Success)
                    {
                        SurveyClientController.RaiseEndSurveyErrorResponseNotification(result);
                    }
                }, p => IsFacilitator && SurveyViewType == SurveyViewType.Setting && !IsExecuting));
            }
        }

        public ICommand ViewSummaryCommand
        {
            get
            {
                return viewSummaryCommand ?? (viewSummaryCommand = new RelayCommand(p =>
                {
                    // Offered in every view that is not editable, not only to the organizer.
                    EventHandlerHelper.RaiseEvent(ViewSummaryGraph, this, SurveyQuestion.QuestionId);
                }, p => !IsEditable));
            }
        }

        /// <summary>
        /// Deletes the question after the user confirms.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(async p =>
                {
                    // The user is asked before IsExecuting is set, so a cancelled delete leaves
                    // the commands enabled.
                    var confirm = await DialogManager.ShowMessageAsync(Strings.Survey_Label, Strings.Survey_Dialog_ConfirmDelete, MessageDialogStyle.AffirmativeAndNegative);
                    if (confirm != MessageDialogResult.Affirmative)
                    {
                        return;
                    }

                    IsExecuting = true;
                    string questionId = SurveyQuestion.QuestionId.ToString();
                    AsyncResult<bool> result = SurveyClientController.IsFromRoom
                        ? await APIService.DeleteQuestionAsyncForMeetingRoom(SurveyClientController.MeetingOrRoomID, questionId)
                        : await APIService.DeleteQuestionAsync(SurveyClientController.MeetingOrRoomID, questionId);
                    IsExecuting = false;
                    if (result.HasError)
                    {
                        await TOErrorDialog.ShowError(Strings.Survey_Label, result.Exception);
                        return;
                    }

                    EventHandlerHelper.RaiseEvent(IsDeletedNotification, this);
                }, p => APIService != null && !IsEditable && !IsExecuting && !SurveyClientController.IsClosedRoom));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(p =>
                {
                    IsVisible = false;
                    RaiseIsClosed();
                }));
            }
        }

        private void AddOption()
        {
            // The number follows the count, so options stay numbered 1 to n as long as removals
            // renumber them.
            Options.Add(new SurveyOptionViewModel() { Number = (short)(Options.Count + 1), Label = string.Empty });
        }

        private SurveyQuestionMeta CreateMetaFromInput()
        {
            return new SurveyQuestionMeta()
            {
                Title = Title.Trim(),
                Description = Description,
                MaxSelectableOptions = MaxSelectableOptions,
                Anonymous = Anonymous,
                FacilitatorRequired = FacilitatorRequired,
                Options = Options.Select(o => new SurveyOptionMeta() { Number = o.Number, Label = o.Label.Trim(), TextInputAllowed = o.TextInputAllowed }).ToList()
            };
        }
    }
}
