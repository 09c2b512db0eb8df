/*
 * Specializes the shared content-files view model for reference files. Searches are pinned to the
 * reference-file category, and each activation drops the previous search state and collected files
 * before use.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class ContentReferenceFilesViewModel : ContentAbstractFilesViewModel
    {
        public override string Title
        {
            get { return Strings.Content_AllContents; }
        }

        public ContentReferenceFilesViewModel(IRepository repository, ILibraryControl libraryControl) : base(repository, libraryControl)
        {
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        public override void OnActive()
        {
            base.OnActive();

            // Reset on every activation, together with the file list below, so nothing from an
            // earlier visit carries over.
            latestSearchState = null;
            referenceFiles.Clear();
        }

        public override void Search(string keyword, DateTime? startTime = null, DateTime? endTime = null)
        {
            // Fixes the category to ReferenceFile and passes the keyword and optional time range
            // through unchanged.
            Search(keyword, FileCategory.ReferenceFile, startTime, endTime);
        }

        public override bool IsClickToDisplayRefFileList
        {
            get
            {
                return false;
            }
        }
    }
}
