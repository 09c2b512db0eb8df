/*
 * Lists original files from the library. Activation runs the base activation, clears the cached
 * search state, disposes each listed item whose file is an UploadFile, and then empties the list.
 * Searches go to the base class with the OriginalOnly category.
 */
using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.Model.Repository;
using System;
namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ContentOriginalFilesViewModel : ContentAbstractFilesViewModel
    {
        public override string Title => Strings.Content_AllContents;

        public ContentOriginalFilesViewModel(IRepository repository, ILibraryControl libraryControl) : base(repository, libraryControl)
        {
        }
        protected override void OnDispose()
        {
            base.OnDispose();
        }
        public override void OnActive()
        {
            base.OnActive();
            latestSearchState = null;
            // UploadFile items are disposed before the list drops its references to them. Other
            // file types are only removed.
            foreach (var item in this.files)
            {
                if (item.File is UploadFile)
                {
                    item.File.Dispose();
                }
            }
            this.files.Clear();
        }
        public override void Search(string keyword, DateTime? startTime = null, DateTime? endTime = null)
        {
            this.Search(keyword, FileCategory.OriginalOnly, startTime, endTime);
        }
        /// <summary>
        /// Returns true, so clicking an item in this view shows its reference file list.
        /// </summary>
        public override bool IsClickToDisplayRefFileList => true;

    }
}
