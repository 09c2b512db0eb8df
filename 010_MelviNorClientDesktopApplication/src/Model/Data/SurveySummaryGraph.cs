using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The answers to a survey question counted per option, in option order, for the chart.
    /// </summary>
    public class SurveySummaryGraph
    {
        public Guid QuestionId { get; set; }

        public string Title { get; set; }

        public int TotalAnswered { get; set; }

        public List<SurveySummaryMeta> SurveySummaryList { get; set; } = new List<SurveySummaryMeta>();

        public static SurveySummaryGraph FromMeta(SurveyQuestionMeta meta)
        {
            return new SurveySummaryGraph
            {
                QuestionId = string.IsNullOrEmpty(meta.QuestionID) ? Guid.Empty : new Guid(meta.QuestionID),
                Title = meta.Title,
                TotalAnswered = meta.TotalAnswered,
                SurveySummaryList = meta.Summary?.OrderBy(s => s.Number).ToList() ?? new List<SurveySummaryMeta>()
            };
        }

        /// <summary>
        /// Takes the newer counts; the question stays the one this graph shows.
        /// </summary>
        public void UpdateValues(SurveySummaryGraph graph)
        {
            Title = graph.Title;
            TotalAnswered = graph.TotalAnswered;
            SurveySummaryList = graph.SurveySummaryList;
        }
    }
}
