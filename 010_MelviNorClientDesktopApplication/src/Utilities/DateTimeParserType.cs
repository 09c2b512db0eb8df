/*
 * Parser modes; NEAREST is zero and the default, PAST is one.
 */
namespace MelviNor.Client.Desktop.Application.Utilities
{
    public enum DateTimeParserType
    {
        NEAREST,
        PAST
    }
}
