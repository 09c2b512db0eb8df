using System;
using ProtoBuf.Message;
using ProtoBufMessages.Helpers;
using Xunit;
using BclGuid = ProtoBuf.Message.bcl.Guid;

namespace ProtoBuf.Message.Tests
{
    /// <summary>
    /// The stroke of a note page update, and the helper that turns it into the ink canvas's stroke.
    /// </summary>
    public class MeetingMessageTests
    {
        /// <summary>
        /// The values only need to differ.
        /// </summary>
        private static readonly BclGuid Id1 = new BclGuid { lo = 1, hi = 2 };
        private static readonly BclGuid Id2 = new BclGuid { lo = 3, hi = 4 };

        /// <summary>
        /// Shared with NotePageSerializerTests, which reads its stroke item.
        /// </summary>
        internal static UpdateNotePageItems StrokeUpdate()
        {
            var stroke = new NoteStrokeItem
            {
                DrawingAttributes = new DrawingAttributes { Width = 3, Height = 4, Color = new Color { A = 255, R = 10, G = 20, B = 30 } }
            };
            // Fractional coordinates and a 0.5 pressure check that the conversion keeps them.
            stroke.StylusPoints.Add(new NoteStylusPoint { X = 1.5, Y = 2.5, PressureFactor = 0.5f });
            stroke.StylusPoints.Add(new NoteStylusPoint { X = 3, Y = 4, PressureFactor = 1 });
            var update = new UpdateNotePageItems { MessageNo = 3, NoteId = Id1, NotePageId = Id2 };
            update.NoteOperation.Add(new NoteOperation
            {
                Type = NoteOperation.OperationType.Insert,
                NoteItem = new NoteItem { Type = NoteItem.NoteItemType.Stroke, Id = Id1, NoteStroke = stroke }
            });
            return update;
        }

        [WindowsFact]
        public void NotePageItems_StrokeHelper_GivesTheInkStroke()
        {
            var stroke = StrokeUpdate().NoteOperation[0].NoteItem.NoteStroke.ToInkStroke();
            Assert.Equal(2, stroke.StylusPoints.Count);
            Assert.Equal(2.5, stroke.StylusPoints[0].Y);
            Assert.Equal(0.5f, stroke.StylusPoints[0].PressureFactor);
            Assert.Equal(3, stroke.DrawingAttributes.Width);
            // System.Windows.Media.Color comes from WPF's PresentationCore, hence the Windows-only
            // fact.
            Assert.Equal(System.Windows.Media.Color.FromArgb(255, 10, 20, 30), stroke.DrawingAttributes.Color);
        }
    }

    /// <summary>
    /// WPF's PresentationCore loads on Windows only; elsewhere the test is reported as skipped.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Skip = "needs WPF's PresentationCore, which loads on Windows only";
            }
        }
    }
}
