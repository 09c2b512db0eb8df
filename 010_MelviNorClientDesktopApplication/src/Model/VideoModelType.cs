/*
 * Video model kinds: SelfView at zero, then VideoTest, Main and Sub.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    internal enum VideoModelType
    {
        SelfView,
        VideoTest,
        Main,
        Sub
    }
}
