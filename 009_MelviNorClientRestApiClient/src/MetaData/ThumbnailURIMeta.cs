using System;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Deserialized from the thumbnail JSON; the "thumbnailUri" member must be present or
    /// deserialization fails.
    /// </summary>
    [DataContract]
    public class ThumbnailURIMeta : BaseMetaData
    {
        [DataMember(Name = "thumbnailUri", IsRequired = true)]
        public Uri Uri;

        public static ThumbnailURIMeta FromJSON(string jsonString)
        {
            return FromJSON<ThumbnailURIMeta>(jsonString);
        }

        public Uri ToUri()
        {
            // Each call returns a new address with a fresh GUID, so two calls never give equal
            // URIs.
            return GetDecoratedUriForInvalidatingCache(Uri);
        }

        /// <summary>
        /// Gets a copy of the specified URI object with a unique GUID appended to the query string which is
        /// used for the purpose of forcing the image to be reloaded from the server and not the cache.
        /// </summary>
        /// <param name="uri">The URI to append the unique GUID to.</param>
        /// <returns>The URI with a unique GUID appended to the query string.</returns>
        /// <remarks>
        /// For the purpose of this class, we perhaps don't require this method to be public, but it
        /// could also be used elsewhere
        /// for reloading of other cached resources - ones that do not require authentication. This way, using it
        /// for purposes other than this class,
        /// annotates the particular call with a clear intent for the method call.</remarks>
        public static Uri GetDecoratedUriForInvalidatingCache(Uri uri)
        {
            Uri decoratedUri;
            // Query is empty when no query exists, otherwise it begins with "?", so the GUID is
            // joined with "&" to keep the existing parameters.
            var decorationQuery = uri.Query;
            if (string.IsNullOrEmpty(decorationQuery))
            {
                decorationQuery += "?" + Guid.NewGuid();
            }
            else
            {
                decorationQuery += "&" + Guid.NewGuid();
            }
            // If the combined address cannot be built, the undecorated URI is returned and the
            // image may come from cache.
            return Uri.TryCreate(uri, decorationQuery, out decoratedUri) ? decoratedUri : uri;
        }
    }
}
