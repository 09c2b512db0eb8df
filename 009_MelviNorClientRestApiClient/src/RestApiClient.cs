/*
 * Holds the default user-listing page size of 20 and an enum of directory conflict causes.
 */
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.NetworkFramework;


namespace MelviNor.Client.RestApiClient
{
    public static class Constants
    {
        public const int DEFAULT_PAGE_SIZE = 20;
    }

    public enum AddUserDirectoryConflictCause
    {
        @default,
        blocked
    }
}
