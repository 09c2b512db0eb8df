/*
 * Builds https REST endpoint URLs on the given host for user thumbnails, file or page thumbnails,
 * and file collection XML.
 */
using System;

namespace MelviNor.Utilities
{
    public class Urls
    {
        public static string GetProfilePictureUrl(string digitalAssetsUri, Guid securityToken, string userId, string hostName)
        {
            string rooturl = "https://" + hostName;
            return string.Format("{0}/restapi/users/{1}/thumbnail", rooturl, userId);
        }

        public static string GetThumbnailUrl(Guid? fileGuid, Guid? pageGuid, string hostName)
        {
            String uri = "";

            // A page thumbnail URL is built when pageGuid is set. fileGuid must have a value in
            // both branches, since .Value throws InvalidOperationException otherwise.
            if (pageGuid != null)
            {
                uri=string.Format("https://{0}/restapi/files/{1}/pages/{2}/thumbnail/small", hostName, fileGuid.Value.ToString(), pageGuid.Value.ToString());
            }
            else
            {
                uri=string.Format("https://{0}/restapi/files/{1}/thumbnail/small", hostName, fileGuid.Value.ToString());
            }
            return uri;
        }

        public static string GetSourceCollectionUri(Guid fileGuid, string hostName)
        {
            // The Guid is formatted with its default hyphenated form.
            return string.Format("https://{0}/restapi/files/{1}/collection.xml", hostName, fileGuid);
        }
    }
}
