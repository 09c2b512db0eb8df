/*
 * Single callback for a user operation; isPan defaults to false.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    internal interface IUserOperateEventListener
    {
        void OnUserOperated(bool isPan = false);
    }
}
