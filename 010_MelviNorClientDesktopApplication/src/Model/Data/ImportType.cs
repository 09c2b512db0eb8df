/*
 * Seven import kinds, from Users at zero to Location at six.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum ImportType
    {
        Users,
        Devices,
        Company,
        Department,
        Position,
        JobTitle,
        Location
    }
}
