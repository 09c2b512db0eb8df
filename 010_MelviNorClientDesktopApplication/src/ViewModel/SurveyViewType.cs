/*
 * Five survey screen modes; Edit is 0, so it is the default.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum SurveyViewType
    {
        Edit,
        Create,
        Setting,
        Answer,
        View

    }

}
