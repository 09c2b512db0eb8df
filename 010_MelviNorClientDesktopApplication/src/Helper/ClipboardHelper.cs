/*
 * Puts plain text, bitmaps and note items on the WPF clipboard. Note items go under a registered
 * custom format as the DataContractSerializer bytes of a ClipboardNoteDataHolder, so a reader must
 * deserialize them with the same serializer and type. Every copy logs its exceptions instead of
 * throwing them, so a failed copy leaves the clipboard as it was and the caller is not told.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media.Imaging;
using MelviNor.Client.Desktop.Application.Model;

namespace MelviNor.Client.Desktop.Application.Helper
{
    [Serializable]
    public class ClipboardNoteDataHolder
    {
        public string ClipboardCopiedData {get; set; }
        public InkCanvasCopyArgs InkCanvasCopyArgs { get; set; }
    }


    public static class ClipboardHelper
    {
        /// <summary>
        /// Registers the custom format name once per process; CopyNoteItemsToClipboard stores its
        /// bytes under this name, and readers look them up by the same name.
        /// </summary>
        public static readonly DataFormat NoteItemsClipboardDataFormat = DataFormats.GetDataFormat("TOD.NoteItem.Clipboard.Data");

        public static void CopyTextToClipboard(string text)
        {
            // Null or empty text is ignored, so the clipboard keeps its previous content.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            try
            {
                System.Windows.Clipboard.SetDataObject(text);
            }
            catch(Exception ex)
            {
                // Clipboard calls can throw, for example when another process holds the clipboard
                // open; the error is logged and not rethrown.
                App.logger.ErrorFormat("Failed To Copy Text Data in Clipboard \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
            }

        }
        public static void CopyImageToClipboard(BitmapSource bitmap)
        {
            if (bitmap == null)
            {
                // A null bitmap is ignored, so the clipboard is left unchanged.
                return;
            }

            try
            {
                System.Windows.Clipboard.SetImage(bitmap);
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed To Copy Image Data in Clipboard \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        public static void CopyNoteItemsToClipboard(ClipboardNoteDataHolder clipboardNoteDataHolder)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(ClipboardNoteDataHolder));
                    serializer.WriteObject(ms, clipboardNoteDataHolder);
                    // Stored as a byte array rather than the object itself, so the pasting side
                    // rebuilds the holder with a DataContractSerializer of the same type.
                    byte[] arr = ms.ToArray();
                    System.Windows.Clipboard.SetData(NoteItemsClipboardDataFormat.Name, arr);
                }
            }
            catch(Exception ex)
            {
                App.logger.ErrorFormat("Failed To Copy Note Items Data in Clipboard: \r\n {0} \r\n->{1}\r\n->{2}", ex.Message, ex.StackTrace, ex.InnerException);
            }
        }
    }
}
