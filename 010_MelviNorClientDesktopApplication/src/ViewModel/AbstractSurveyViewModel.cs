using System;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A survey panel (question detail, result chart) over the meeting's or room's survey
    /// controller. The survey list stacks the visible panels by ZIndex; a panel reports its
    /// closing through IsClosed.
    /// </summary>
    internal abstract class AbstractSurveyViewModel : ModelBase
    {
        private bool isVisible;
        private int zIndex;

        public event EventHandler<bool> IsClosed;

        protected AbstractSurveyViewModel(ISurveyClientController surveyClientController, IAPIService apiService)
        {
            SurveyClientController = surveyClientController;
            APIService = apiService;
        }

        public ISurveyClientController SurveyClientController { get; private set; }

        public IAPIService APIService { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set { SetProperty(ref zIndex, value); }
        }

        public bool IsFacilitator
        {
            get { return SurveyClientController.IsFacilitator; }
        }

        protected void RaiseIsClosed()
        {
            EventHandlerHelper.RaiseEvent(IsClosed, this, true);
        }
    }
}
