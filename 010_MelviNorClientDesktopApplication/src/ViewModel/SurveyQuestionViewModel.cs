/*
 * Wraps one survey question for a list, adding selection and drag state. While IsDraggable is
 * true, writes to IsSelected are ignored. Equality compares the wrapped question objects by
 * reference.
 */
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class SurveyQuestionViewModel: ModelBase
    {
        private SurveyQuestion surveyQuestion;
        private bool isSelected;
        private bool isDraggable = false;


        public SurveyQuestion SurveyQuestion
        {
            get { return surveyQuestion; }
            private set
            {
                surveyQuestion = value;
                OnPropertyChanged("SurveyQuestion");
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // A value set while draggable is dropped, not deferred, and no change is raised.
                if(!isDraggable)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsDraggable
        {
            get { return isDraggable; }
            set {
                isDraggable = value;
                OnPropertyChanged("IsDraggable");
            }
        }

        public SurveyQuestionViewModel(SurveyQuestion surveyQuestion)
        {
            // Only assigns SurveyQuestion, which raises its change notification.
            StartObserve(surveyQuestion);
        }

        void StartObserve(SurveyQuestion surveyQuestion)
        {
            this.SurveyQuestion = surveyQuestion;
        }

        public bool Equals(SurveyQuestionViewModel other)
        {
            // The object casts force a reference comparison and skip any == overload on
            // SurveyQuestion. A null other throws.
            return (object)this.SurveyQuestion == (object)other.SurveyQuestion;
        }
    }
}
