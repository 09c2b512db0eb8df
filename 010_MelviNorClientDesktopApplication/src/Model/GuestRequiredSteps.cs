/*
 * Input steps a guest may be asked for, produced by GuestRequiredStepsList.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum GuestRequiredSteps
    {
        InputEmailAddress,
        InputGuestName
    }
}
