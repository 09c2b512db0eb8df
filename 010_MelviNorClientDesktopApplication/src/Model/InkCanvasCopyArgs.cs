/*
 * Serializable copy data: the copied items' bounds, the page canvas size and the source note id.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Model
{
    [System.Serializable]
    public class InkCanvasCopyArgs
    {
        public Rect CopyItemsBounds;
        public Size PageCanvasSize;
        public Guid SourceNoteId;
    }
}
