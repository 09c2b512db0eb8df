/*
 * Splitting options; None is 0, so it is the default value.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    public enum SplittingType
    {
        None,
        NursingCareCertificate
    }
}
