/*
 * Declares the contract that views use to drive a library screen. It exposes upload, web-capture,
 * delete and export commands, flags and a visibility for enabling features, and operations to
 * view, select, unselect and refresh files wrapped as SelectableFileViewModel instances.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal interface ILibraryControl
    {
        /// <summary>
        /// captureファイルをアップロード、取り込み
        /// </summary>
        ICommand UploadWebCaptureCommand { get; }

        /// <summary>
        /// データアップロード、取り込み
        /// </summary>
        ICommand UploadCommand { get; }
        void ViewContent(ViewContentArgs args);

        int DefaultPageSize { get; }

        ICommand DeleteCommand { get; }

        ICommand ExportCommand { get; }

        bool IsAddFileMode { get; }

        bool IsReferenceFileListToDisplay { get; }
        bool IsReferenceFileEnabled { get; }
        bool IsChatEnabled { get; }
        bool IsNoteEditEnabled { get; }
        Visibility WebCaptureButtonVisibility { get; }

        /// <summary>
        /// The optional meeting, room and display arguments default to null and false, so callers
        /// may pass only the file.
        /// </summary>
        SelectableFileViewModel GetOrCreateSelectableFileViewModel(FileBase file, Guid? sourceMeeting = null, Guid? sourceMeetingRoom = null, bool forLibraryContentDisplay = false);

        void UpdateContentList();

        void SelectContent(SelectableFileViewModel content);

        void UnselectContent(SelectableFileViewModel content);
    }
}
