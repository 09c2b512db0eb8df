/*
 * Builds the button lists for a floating or screen-share toolbar from the ink model's state.
 * UpdateToolbar first calls the base version. It then fills SubButtons from the current selection
 * type and DisplayButtons along one of three paths: a media file without a note, an editable media
 * file with a note, or the general case, each gated by permission flags. The constructor runs
 * UpdateToolbar once before RefreshOperationModeButtons, and UpdateToolDisplay reruns it. Mode
 * changes go to the repository, and the active state is reported through an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ToolbarViewModel : AbstractToolbarViewModel
    {
        /// <summary>
        /// Raised by RaiseFloatingToolbarActiveState with whatever flag the caller passes.
        /// </summary>
        public event EventHandler<bool> FloatingToolbarActiveState;

        /// <summary>
        /// Derived on each read from IsFromAppShareNoteLayer: the screen-share layer reports
        /// ScreenShare, and every other instance reports Floating.
        /// </summary>
        public override ToolbarMode ToolbarType
        {
            get
            {
                if (IsFromAppShareNoteLayer)
                    return ToolbarMode.ScreenShare;   
                else
                    return ToolbarMode.Floating;
            }
        }

        /// <summary>
        /// isFromAppShareNoteLayer also decides ToolbarType and keeps the Text and Image buttons
        /// off the general path; the button lists are built here before the operation-mode buttons
        /// are refreshed.
        /// </summary>
        public ToolbarViewModel(InkModel inkModel, IRepository repo, bool isFromAppShareNoteLayer = false)
            :base(inkModel, repo, isFromAppShareNoteLayer)
        {
            UpdateToolbar();
            RefreshOperationModeButtons();
        }

        /// <summary>
        /// Checks Contains before each change, so the actual size button is listed at most once and
        /// an absent button is never removed.
        /// </summary>
        protected override void ShowActualScaleSettingButton()
        {
            if(CanShowActualSizeSettingButton == true)
            {
                if (!DisplayButtons.Contains(allButtons[ButtonID.Actual_Size_Settting]))
                {
                    DisplayButtons.Add(allButtons[ButtonID.Actual_Size_Settting]);
                }
            }
            else
            {
                if (DisplayButtons.Contains(allButtons[ButtonID.Actual_Size_Settting]))
                {
                    DisplayButtons.Remove(allButtons[ButtonID.Actual_Size_Settting]);
                }
            }
        }

        protected override void UpdateToolbar()
        {
            DebugLogger($"UpdateToolbar 1");
            base.UpdateToolbar();
            DebugLogger($"UpdateToolbar 2");
            // Reset on every pass; only the Children and TextOnly selection cases turn it back on.
            IsOpenTextToolSettings = false;

            // True only for a media file that has a content view model whose file carries a note.
            var isMediaWithNote = IsMediaFile && ContentViewModel != null && (ContentViewModel.File as MediaFile).IsMediaWithNote;

            // A media file with bookmarks enabled gets only bookmark and page guide buttons when
            // it has no note or its note page can't be updated. Example: media with a note,
            // bookmarks on, CanUpdateNotePageItems false gives true, so the method returns before
            // any selection sub-buttons are added.
            if (IsMediaFile && InkModel.IsBookmarkEnabled && (!isMediaWithNote || isMediaWithNote && !InkModel.CanUpdateNotePageItems))
            {
                DebugLogger($"UpdateToolbar 3");
                AddBookmarkButton();
                AddPageGuideButton();
                return;
            }

            // Stroke selections get delete, cut and copy; child or text selections also get switch
            // layer and open the text tool settings.
            switch (InkModel.InkCanvasSelectedType)
            {
                case InkCanvasSelectedType.Stroke:
                case InkCanvasSelectedType.StrokeAndChildren:
                    SubButtons.Add(allButtons[ButtonID.Delete]);
                    SubButtons.Add(allButtons[ButtonID.Cut]);
                    SubButtons.Add(allButtons[ButtonID.Copy]);
                    break;
                case InkCanvasSelectedType.Children:
                case InkCanvasSelectedType.TextOnly:
                    SubButtons.Add(allButtons[ButtonID.Delete]);
                    SubButtons.Add(allButtons[ButtonID.Cut]);
                    SubButtons.Add(allButtons[ButtonID.Copy]);
                    SubButtons.Add(allButtons[ButtonID.SwitchLayer]);
                    IsOpenTextToolSettings = true;
                    break;
                case InkCanvasSelectedType.None:
                    break;
            }

            // A media file without a note returns here, keeping the selection sub-buttons but
            // adding no display buttons.
            if (IsMediaFile && ContentViewModel != null && ContentViewModel.File is MediaFile && !(ContentViewModel.File as MediaFile).IsMediaWithNote)
            {
                // video file without note
                return;
            }
            else if (InkModel.CanUpdateNotePageItems && IsMediaFile && ContentViewModel != null && ContentViewModel.File is MediaFile && (ContentViewModel.File as MediaFile).IsMediaWithNote)
            {
                // An editable media file with a note gets a fixed tool set, with no text, image,
                // paste, zoom or removed-book-reader buttons.
                DebugLogger($"UpdateToolbar, CanUpdateNotePageItems && IsMediaFile");
                DisplayButtons.Add(allButtons[ButtonID.Mouse]);
                DisplayButtons.Add(allButtons[ButtonID.Pen]);

                // CanUpdateNotePageItems is already true in this branch, so only CanLaserPointer
                // decides.
                if (InkModel.CanUpdateNotePageItems && InkModel.CanLaserPointer)
                {
                    DisplayButtons.Add(allButtons[ButtonID.LaserPointer]);
                }

                DisplayButtons.Add(allButtons[ButtonID.Select]);
                DisplayButtons.Add(allButtons[ButtonID.Eraser]);

                DisplayButtons.Add(allButtons[ButtonID.Undo]);
                DisplayButtons.Add(allButtons[ButtonID.Redo]);

                AddBookmarkButton();
                AddSplitViewButton();
                AddPageGuideButton();
                return;
            }

            // Reached by non-media files and by media cases not handled above; Mouse is always
            // added, while the editing tools need CanUpdateNotePageItems and no freeze pane change
            // in progress.
            AddMaintainZoomViewButton();
            DisplayButtons.Add(allButtons[ButtonID.Mouse]);
            DebugLogger($"UpdateToolbar, CanUpdateNotePageItems && !IsMediaFile");
            if (InkModel.CanUpdateNotePageItems && !IsChangingFreezePane)
            {
                DisplayButtons.Add(allButtons[ButtonID.Pen]);
            }

            if (InkModel.CanUpdateNotePageItems && InkModel.CanLaserPointer && !IsChangingFreezePane)
            {
                DisplayButtons.Add(allButtons[ButtonID.LaserPointer]);
            }

            if (InkModel.CanUpdateNotePageItems && !IsChangingFreezePane)
            {
                DisplayButtons.Add(allButtons[ButtonID.Select]);
                DisplayButtons.Add(allButtons[ButtonID.Eraser]);
                // The screen-share layer leaves out Text and Image but keeps Undo and Redo.
                if (!IsFromAppShareNoteLayer)
                {
                    DisplayButtons.Add(allButtons[ButtonID.Text]);
                    DisplayButtons.Add(allButtons[ButtonID.Image]);
                }
                DisplayButtons.Add(allButtons[ButtonID.Undo]);
                DisplayButtons.Add(allButtons[ButtonID.Redo]);

            }

            // Paste appears only for an editable, non-media document outside the screen-share
            // layer.
            if (InkModel.CanUpdateNotePageItems && !IsChangingFreezePane && !IsFromAppShareNoteLayer && !IsMediaFile)
            {
                DisplayButtons.Add(allButtons[ButtonID.Paste]);
            }

            AddBookmarkButton();
            AddSplitViewButton();
            AddRemovedBookReaderButton();
            AddPageGuideButton();

            // Only continuous pages mode appends the actual size setting button, and only when
            // CanShowActualSizeSettingButton is true.
            if (InkModel.OperationMode == OPERATION_MODE.CONTINUOUS_PAGES)
            {
                if (CanShowActualSizeSettingButton == true)
                {
                    DisplayButtons.Add(allButtons[ButtonID.Actual_Size_Settting]);
                }
                return;
            }
        }

        /// <summary>
        /// Passes the args to the repository unchanged.
        /// </summary>
        public void DoChangeToolbarMode(ToolbarModeChangeArgs args)
        {
            repository.NotifyToolbarModeNotification(args);
        }

        /// <summary>
        /// Rebuilds the whole toolbar rather than updating single buttons.
        /// </summary>
        public override void UpdateToolDisplay()
        {
            DebugLogger($"UpdateToolDisplay");
            UpdateToolbar();
        }

        public void RaiseFloatingToolbarActiveState(bool isActive)
        {
            EventHandlerHelper.RaiseEvent(FloatingToolbarActiveState, this, isActive);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }

}
