using MelviNor.Client.RestApiClient.MetaData;
using System.Runtime.Serialization;
namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The area of the page a DevTools "Page.captureScreenshot" call takes, in CSS pixels, and the
    /// scale the image is rendered at.
    /// </summary>
    [DataContract]
    public class ClipViewport : BaseMetaData
    {
        [DataMember(Name = "x")]
        public int X;

        [DataMember(Name = "y")]
        public int Y;

        [DataMember(Name = "width")]
        public int Width;

        [DataMember(Name = "height")]
        public int Height;

        [DataMember(Name = "scale")]
        public double Scale;

        public ClipViewport(int x, int y, int width, int height, double scale)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Scale = scale;
        }
    }
}
