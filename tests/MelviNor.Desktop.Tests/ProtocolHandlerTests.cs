using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// A link as Windows hands it to the program (App.OnStartup's e.Args: the link alone), read into
    /// ProgramArguments as ProtocolHandler.StackArguments reads it. ProtocolHandler itself opens a
    /// Windows named pipe in its constructor (WindowsIdentity.User, which Mono lacks), so it is not
    /// built here.
    /// </summary>
    public class ProtocolHandlerTests
    {
        [Fact]
        public void JoinLinkGivesTheMeetingKeyJoin()
        {
            var arguments = new ProgramArguments(new[] { "melvinor:?action=joinmeeting&server=meet.example.test&meetingkey=%22123456%22&pin=42&usertype=guest&displayname=Jane%20Doe" });

            Assert.False(arguments.HasError);
            Assert.Equal(ActionParam.ActionType.JoinMeeting, arguments.Action.Action);
            Assert.False(arguments.Action.IsFirstLaunchArgs);
            Assert.Equal("meet.example.test", arguments.Server);
            Assert.Equal("123456", arguments.MeetingKey);
            Assert.Equal("42", arguments.Pin);
            Assert.Equal("guest", arguments.UserType);
            Assert.Equal("Jane Doe", arguments.DisplayName);
        }

        [Theory]
        [InlineData("melvinor:?action=joinmeetingroom&room=not-a-room", "INVALID_ROOM")]
        [InlineData("melvinor:?action=joinmeeting&server", "MALFORMED_ARGUMENT")]
        [InlineData("melvinor:?action=joinmeeting&server=a&server=b", "DUPLICATE_OPTIONS")]
        [InlineData("melvinor:?action=join&server=a", "UNRECOGNIZED_ARGUMENT")]
        [InlineData("melvinor:?action=joinmeeting&color=red", "UNRECOGNIZED_ARGUMENT")]
        public void MalformedLinkEndsInItsError(string link, string expected)
        {
            var arguments = new ProgramArguments(new[] { link });

            Assert.True(arguments.HasError);
            // The error types are given by name: xunit under Mono does not discover InlineData of
            // MelviNor.exe's enums.
            Assert.Contains(arguments.Errors, e => e.Type.ToString() == expected);
        }
    }
}
