using System;
using System.Windows.Ink;
using System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A stroke of a note page, known by its ID, with its creator, its last author and the link
    /// action it carries. IsDrawingStroke marks a stroke just drawn here that the page has not
    /// taken yet; IsUpdatedByEraser a stroke the eraser is splitting.
    /// </summary>
    public class ToStroke : Stroke
    {
        public ToStroke(StylusPointCollection stylusPoints) : base(stylusPoints)
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// A note stroke with the points and drawing attributes of a stroke the ink canvas made.
        /// </summary>
        public ToStroke(Stroke stroke) : base(stroke.StylusPoints.Clone(), stroke.DrawingAttributes.Clone())
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }

        public Guid Creator { get; set; }

        public Guid LastAuthor { get; set; }

        public NoteItemAction Action { get; set; } = new NoteItemAction();

        public bool IsDrawingStroke { get; set; }

        public bool IsUpdatedByEraser { get; set; }

        /// <summary>
        /// Takes the shape, the look, the last author and the action of a newer version of the
        /// same stroke.
        /// </summary>
        public void Update(ToStroke stroke)
        {
            StylusPoints = stroke.StylusPoints.Clone();
            DrawingAttributes = stroke.DrawingAttributes.Clone();
            LastAuthor = stroke.LastAuthor;
            Action.ActionName = stroke.Action.ActionName;
            Action.ActionArgs = stroke.Action.ActionArgs;
        }
    }
}
