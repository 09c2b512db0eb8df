/*
 * Three action values, implicitly numbered zero to two.
 */
namespace MelviNor.Client.RestApiClient.Implementation
{
    public enum UserDirectoryMemberActionType
    {
        /// <summary>
        /// The @ prefix lets the keyword default serve as a name.
        /// </summary>
        @default,
        blocked,
        dummy
    }
}
