/*
 * Shows one survey question's answer totals per option as a column chart and sends the requests
 * that show or close that question's results. The constructor stores the summary, stamps it with
 * the question id and queues PrepareGraphInfo on the UI dispatcher. New data arrives in two ways:
 * UpdateGraphCommand fetches it from the server, and UpdateGraphInfo receives it ready-made as
 * metadata. Both merge it into SummaryGraph and then re-run PrepareGraphInfo on the dispatcher.
 * PrepareGraphInfo refills the shared ItemCountValues and Labels lists, rebuilds DataCollection
 * and raises change notifications for the axis values derived from the largest total seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LiveCharts;
using LiveCharts.Wpf;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using CloseSummaryResult = ProtoBuf.Message.CloseSummaryResponse.CloseSummaryRequestResult;
using ShowSummaryResult = ProtoBuf.Message.ShowSummaryResponse.ShowSummaryRequestResult;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class SurveyQuestionSummaryGraphViewModel : AbstractSurveyViewModel
    {
        /// <summary>
        /// Set in the constructor to the "N" numeric format, so under en-US a tick of 1234 reads
        /// "1,234.00".
        /// </summary>
        public Func<int, string> Formatter { get; set; }

        /// <summary>
        /// Largest item Total seen so far. PrepareGraphInfo only ever raises it and nothing resets
        /// it, so it keeps the peak across refreshes.
        /// </summary>
        double MaxNumberOfRespondents = 0;
        private SurveySummaryGraph summaryGraph;
        private SeriesCollection dataCollection;
        private ChartValues<int> itemCountValues;
        private ColumnSeries columnSeries;
        private List<string> labels;
        private SurveyViewType surveyViewType;
        RelayCommand closeCommand;
        RelayCommand updateGraphCommand;
        RelayCommand showResultsCommand;
        RelayCommand closeResultsCommand;

        public SurveyQuestionSummaryGraphViewModel(SurveySummaryGraph summary, ISurveyClientController surveyClientController, Guid questionId, IAPIService apiService, SurveyViewType surveyViewType = SurveyViewType.Setting) : base(surveyClientController, apiService)
        {
            SummaryGraph = summary;
            // This writes into the caller's summary object. Every later server request reads the
            // question id from here.
            SummaryGraph.QuestionId = questionId;

            ItemCountValues = new ChartValues<int>();
            Labels = new List<string>();
            DataCollection = new SeriesCollection();
            Formatter = value => value.ToString("N");
            IsVisible = true;
            SurveyViewType = surveyViewType;

            // Queued rather than called directly, so the first fill of the chart collections runs
            // on the UI thread after the constructor returns.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PrepareGraphInfo();
            }));
        }

        /// <summary>
        /// Top of the Y axis. It is 1 for no answers, peak+1 below 10, the peak itself at multiples
        /// of 10, otherwise the next step of 5 (up to 50) or of 10. Examples: 7 gives 8, 30 gives
        /// 30, 23 gives floor(28/5)*5 = 25, 47 gives 50, 73 gives floor(83/10)*10 = 80.
        /// </summary>
        public double MaxValue
        {
            get
            {
                if (MaxNumberOfRespondents == 0)
                    return 1;

                if (MaxNumberOfRespondents < 10)
                    return MaxNumberOfRespondents + 1;
                    
                if(MaxNumberOfRespondents % 10 == 0)
                    return MaxNumberOfRespondents;

                if(MaxNumberOfRespondents <= 50)
                    return Math.Floor((MaxNumberOfRespondents + 5) / 5) * 5;
                else
                    return Math.Floor((MaxNumberOfRespondents + 10) / 10) * 10;
            }
        }

        /// <summary>
        /// A step of 1 while at most 10 people answered, so every count gets a gridline. Otherwise
        /// null, and no fixed step is imposed.
        /// </summary>
        public double? YAxisSeparatorStep
        {
            get
            {
                if (SummaryGraph.TotalAnswered <= 10)
                    return 1;
                else
                    return null;
            }
        }
        /// <summary>
        /// Label spacing by option count: 8 options gives every label, 12 gives every 5th, and more
        /// than 50 gives no fixed step.
        /// </summary>
        public double? XAxisSeparatorStep
        {
            get
            {
                if (SummaryGraph.SurveySummaryList.Count <= 10)
                    return 1;
                else if (SummaryGraph.SurveySummaryList.Count <= 50)
                    return 5;
                else
                    return null;
            }
        }

        public SurveySummaryGraph SummaryGraph
        {
            get { return summaryGraph; }
            set
            {
                summaryGraph = value;
                OnPropertyChanged("SummaryGraph");
            }
        }
        public SeriesCollection DataCollection
        {
            get { return dataCollection; }
            set
            {
                dataCollection = value;
                OnPropertyChanged("DataCollection");
            }
        }
        /// <summary>
        /// The same instance goes into each series that PrepareGraphInfo builds. It is cleared and
        /// refilled there rather than replaced.
        /// </summary>
        public ChartValues<int> ItemCountValues
        {
            get { return itemCountValues; }
            set
            {
                itemCountValues = value;
                OnPropertyChanged("ItemCountValues");
            }
        }
        public ColumnSeries ColumnSeries
        {
            get { return columnSeries; }
            set
            {
                columnSeries = value;
                OnPropertyChanged("ColumnSeries");
            }
        }
        public List<string> Labels
        {
            get
            {
                return labels;
            }
            set
            {
                labels = value;
                OnPropertyChanged("Labels");
            }
        }
        public SurveyViewType SurveyViewType
        {
            get { return surveyViewType; }
            set
            {
                surveyViewType = value;
                OnPropertyChanged("SurveyViewType");
            }
        }

        /// <summary>
        /// Number of options, but never below 1, so an empty question still gives a non-zero axis
        /// range.
        /// </summary>
        public double MaxValueXAxis
        {
            get
            {
                if(SummaryGraph.SurveySummaryList.Count == 0)
                    return 1;

                return SummaryGraph.SurveySummaryList.Count;
            }
            
        }

        /// <summary>
        /// Created on first read and cached, so bindings reuse one command. Closing is announced
        /// before the view is hidden.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(p => {
                    DebugLogger("CloseCommand");
                    this.RaiseIsClosed();
                    IsVisible = false;
                }));
            }
        }
        /// <summary>
        /// Starts GetSummary without waiting for it, so the command returns before the new data
        /// arrives.
        /// </summary>
        public ICommand UpdateGraphCommand
        {
            get
            {
                return updateGraphCommand ?? (updateGraphCommand = new RelayCommand(p => {
                    DebugLogger("updateGraphCommand");
                    GetSummary();
                }));
            }
        }
        /// <summary>
        /// Asks the server to show this question's summary. Only the four failure results listed
        /// raise an error notification; any other result is left alone here.
        /// </summary>
        public ICommand ShowResultsCommand
        {
            get
            {
                return showResultsCommand ?? (showResultsCommand = new RelayCommand(async p => {
                    DebugLogger("showResultsCommand");
                    ShowSummaryResponseEventArgs result = await SurveyClientController.ShowSummaryRequestAsync(SummaryGraph.QuestionId);
                    switch (result.OperationResult)
                    {
                        case ShowSummaryResult.ServerError:
                        case ShowSummaryResult.Unknown:
                        case ShowSummaryResult.NoRights:
                        case ShowSummaryResult.InvalidQuestionGuid:
                            SurveyClientController.RaiseShowSummaryErrorResponseNotification(result);
                            break;
                    }
                }));
            }
        }
        /// <summary>
        /// Mirrors ShowResultsCommand for closing the summary, with the same four failure results
        /// reported.
        /// </summary>
        public ICommand CloseResultsCommand
        {
            get
            {
                return closeResultsCommand ?? (closeResultsCommand = new RelayCommand(async p => {
                    DebugLogger("closeResultsCommand");
                    CloseSummaryResponseEventArgs result = await SurveyClientController.CloseSummaryRequestAsync(SummaryGraph.QuestionId);
                    switch (result.OperationResult)
                    {
                        case CloseSummaryResult.ServerError:
                        case CloseSummaryResult.Unknown:
                        case CloseSummaryResult.NoRights:
                        case CloseSummaryResult.InvalidQuestionGuid:
                            SurveyClientController.RaiseCloseSummaryErrorResponseNotification(result);
                            break;
                    }
                }));
            }
        }


        /// <summary>
        /// Picks the meeting-room endpoint when IsFromRoom is set, otherwise the meeting endpoint;
        /// both take the same id and question id strings.
        /// </summary>
        async void GetSummary()
        {
            AsyncResult<SurveyQuestionMeta> summaryResult;
            if (SurveyClientController.IsFromRoom)
                summaryResult = await APIService.GetQuestionSummaryForMeetingRoom(SurveyClientController.MeetingOrRoomID, SummaryGraph.QuestionId.ToString());
            else
                summaryResult = await APIService.GetQuestionSummary(SurveyClientController.MeetingOrRoomID, SummaryGraph.QuestionId.ToString());
            // On failure the current graph stays as it is, and nothing is reported.
            if (summaryResult.HasError)
                return;

            // Merged into the existing SummaryGraph instead of replacing it, so bindings to
            // SummaryGraph keep pointing at the same object.
            SummaryGraph.UpdateValues(SurveySummaryGraph.FromMeta(summaryResult.Result));

            // Chart collections are touched only on the dispatcher thread. Awaiting the operation
            // makes GetSummary finish after the redraw.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PrepareGraphInfo();
            }));
        }


        /// <summary>
        /// Must run on the UI thread; every caller shown dispatches it there.
        /// </summary>
        private void PrepareGraphInfo()
        {
            ItemCountValues.Clear();
            Labels.Clear(); 
            foreach (var item in SummaryGraph.SurveySummaryList)
            {
                // Example: totals 3, 7 and 2 give a peak of 7, so MaxValue is 8. If later totals
                // drop to 4, the peak stays at 7.
                if (item.Total >= MaxNumberOfRespondents)
                    MaxNumberOfRespondents = item.Total;

                ItemCountValues.Add(item.Total);
                // Item number 2 labelled "Yes" becomes "2: Yes". Labels and values are added in
                // the same order, so the indexes line up.
                Labels.Add(string.Format("{0}: {1}", item.Number.ToString(), item.Label));
            }
            

            // A fresh collection goes through the DataCollection setter, which raises a change so
            // the chart rebinds to the refilled values.
            DataCollection = new SeriesCollection
            {
                new ColumnSeries { Values = ItemCountValues, Title = Strings.Survey_Label_Graph_YAxis}
            };
            // Raised after the loop, because MaxValue depends on the peak just updated there.
            OnPropertyChanged("MaxValue");
            OnPropertyChanged("YAxisSeparatorStep");
            OnPropertyChanged("MaxValueXAxis");
        }

        /// <summary>
        /// Same merge and redraw path as GetSummary, but it takes metadata supplied by the caller.
        /// The dispatch is not awaited, so it returns before the chart is rebuilt.
        /// </summary>
        public void UpdateGraphInfo(SurveyQuestionMeta meta)
        {
            SummaryGraph.UpdateValues(SurveySummaryGraph.FromMeta(meta));
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PrepareGraphInfo();
            }));
        }

        private void DebugLogger(string msg)
        {
        }
    }
}
