/*
 * Data-contract types for JSON payloads: a content rectangle nested inside layout metrics, and
 * captured image data held as a base64 string. Each type's FromJSON passes the text to the generic
 * BaseMetaData.FromJSON, so the parsing rules come from that base class.
 */
using MelviNor.Client.RestApiClient.MetaData;
using System.Runtime.Serialization;
namespace MelviNor.Client.Desktop.Application.Model
{
    [DataContract]
    public class LayoutMetricsContentSize : BaseMetaData
    {
        /// <summary>
        /// Lowercase JSON keys map onto these PascalCase fields, and none of them is required, so a
        /// payload may omit any of them.
        /// </summary>
        [DataMember(Name = "x", IsRequired = false)]
        public int X;

        [DataMember(Name = "y", IsRequired = false)]
        public int Y;

        [DataMember(Name = "width", IsRequired = false)]
        public int Width;

        [DataMember(Name = "height", IsRequired = false)]
        public int Height;

        public LayoutMetricsContentSize(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static LayoutMetricsContentSize FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LayoutMetricsContentSize>(jsonString);
        }
    }

    [DataContract]
    public class LayoutMetrics : BaseMetaData
    {
        /// <summary>
        /// Read from the nested contentSize object; because it is not required, callers should
        /// allow for it being absent.
        /// </summary>
        [DataMember(Name = "contentSize", IsRequired = false)]
        public LayoutMetricsContentSize ContentSize;

        public LayoutMetrics()
        {

        }

        public static LayoutMetrics FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LayoutMetrics>(jsonString);
        }
    }

    [DataContract]
    public class WebView2CapturedData : BaseMetaData
    {
        /// <summary>
        /// The field name differs from its JSON key: the base64 text arrives under data.
        /// </summary>
        [DataMember(Name = "data", IsRequired = false)]
        public string ImgBase64;

        public WebView2CapturedData()
        {

        }

        public static WebView2CapturedData FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<WebView2CapturedData>(jsonString);
        }
    }
}
