using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One choice of a survey question: its number and label while the question is written, and
    /// whether it is chosen (with the text typed, when the choice takes text) while answering.
    /// </summary>
    internal class SurveyOptionViewModel : ModelBase
    {
        private short number;
        private string label;
        private bool textInputAllowed;
        private bool isSelected;
        private string answerText;

        public short Number
        {
            get { return number; }
            set { SetProperty(ref number, value); }
        }

        public string Label
        {
            get { return label; }
            set { SetProperty(ref label, value); }
        }

        public bool TextInputAllowed
        {
            get { return textInputAllowed; }
            set { SetProperty(ref textInputAllowed, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        public string AnswerText
        {
            get { return answerText; }
            set { SetProperty(ref answerText, value); }
        }
    }
}
