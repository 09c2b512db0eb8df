/*
 * Carries an image's size and URI plus two flags that stay false unless set.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public class ImageFileArgs
    {
        public double Width;
        public double Height;
        public string ImageUri;
        public bool IsDesktop = false;
        public bool IsMainScreen = false;
    }
}
