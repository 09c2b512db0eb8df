using MelviNor.Client.RestApiClient.MetaData;
using System.Runtime.Serialization;
namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The parameters of the DevTools "Page.captureScreenshot" call, written with ToJSON: image
    /// format, the clipped area, and whether to take it from the surface and beyond the viewport.
    /// </summary>
    [DataContract]
    public class CaptureScreenShotParams : BaseMetaData
    {
        [DataMember(Name = "format")]
        public string Format;

        [DataMember(Name = "clip")]
        public ClipViewport Clip;

        [DataMember(Name = "fromSurface")]
        public bool FromSurface;

        [DataMember(Name = "captureBeyondViewport")]
        public bool CaptureBeyondViewport;

        public CaptureScreenShotParams(string format, ClipViewport clip, bool fromSurface, bool captureBeyondViewport)
        {
            Format = format;
            Clip = clip;
            FromSurface = fromSurface;
            CaptureBeyondViewport = captureBeyondViewport;
        }
    }
}
