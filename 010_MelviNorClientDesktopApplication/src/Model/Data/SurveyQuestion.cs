using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A survey question of a meeting or room with its numbered options. QuestionId is
    /// Guid.Empty for a question not yet stored on the server.
    /// </summary>
    public class SurveyQuestion : ModelBase
    {
        private string title;
        private string description;
        private short maxSelectableOptions = 1;
        private bool facilitatorRequired;
        private bool anonymous;
        private bool isAcceptingAnswers;
        private bool optionFixedDisplay;

        public Guid QuestionId { get; set; }

        public string Title { get => title; set => SetProperty(ref title, value); }

        public string Description { get => description; set => SetProperty(ref description, value); }

        public short MaxSelectableOptions { get => maxSelectableOptions; set => SetProperty(ref maxSelectableOptions, value); }

        public bool FacilitatorRequired { get => facilitatorRequired; set => SetProperty(ref facilitatorRequired, value); }

        public bool Anonymous { get => anonymous; set => SetProperty(ref anonymous, value); }

        public bool IsAcceptingAnswers { get => isAcceptingAnswers; set => SetProperty(ref isAcceptingAnswers, value); }

        public bool OptionFixedDisplay { get => optionFixedDisplay; set => SetProperty(ref optionFixedDisplay, value); }

        public int Rank { get; set; }

        public int TotalAnswered { get; set; }

        public List<SurveyOptionMeta> Options { get; set; } = new List<SurveyOptionMeta>();

        /// <summary>
        /// The answers of the current user, when the question was loaded with them.
        /// </summary>
        public List<SurveyOptionAnswerMeta> Answers { get; set; } = new List<SurveyOptionAnswerMeta>();

        /// <summary>
        /// A new question has no ID yet (Guid.Empty) and allows one selected option, as the field
        /// defaults set.
        /// </summary>
        public static SurveyQuestion CreateNew()
        {
            return new SurveyQuestion();
        }

        /// <summary>
        /// An empty QuestionID gives Guid.Empty, but a non-empty one that is not a GUID makes the
        /// Guid constructor throw FormatException. Options come sorted by Number, whatever order
        /// the server sent them in. Answers take the Answers list if there is one, else the Answer
        /// list, else an empty list.
        /// </summary>
        public static SurveyQuestion FromMeta(SurveyQuestionMeta meta)
        {
            return new SurveyQuestion
            {
                QuestionId = string.IsNullOrEmpty(meta.QuestionID) ? Guid.Empty : new Guid(meta.QuestionID),
                Title = meta.Title,
                Description = meta.Description,
                MaxSelectableOptions = meta.MaxSelectableOptions,
                FacilitatorRequired = meta.FacilitatorRequired,
                Anonymous = meta.Anonymous,
                IsAcceptingAnswers = meta.IsAcceptingAnswers,
                OptionFixedDisplay = meta.OptionFixedDisplay ?? false,
                Rank = meta.Rank,
                TotalAnswered = meta.TotalAnswered,
                Options = meta.Options?.OrderBy(o => o.Number).ToList() ?? new List<SurveyOptionMeta>(),
                Answers = meta.Answers ?? meta.Answer ?? new List<SurveyOptionAnswerMeta>()
            };
        }

        /// <summary>
        /// An unsaved question is sent with a null ID rather than Guid.Empty. TotalAnswered and
        /// Answers are not sent, and Options is the same list object, not a copy.
        /// </summary>
        public SurveyQuestionMeta ToMeta()
        {
            return new SurveyQuestionMeta
            {
                QuestionID = QuestionId == Guid.Empty ? null : QuestionId.ToString(),
                Title = Title,
                Description = Description,
                MaxSelectableOptions = MaxSelectableOptions,
                FacilitatorRequired = FacilitatorRequired,
                Anonymous = Anonymous,
                IsAcceptingAnswers = IsAcceptingAnswers,
                OptionFixedDisplay = OptionFixedDisplay,
                Rank = Rank,
                Options = Options
            };
        }
    }
}
