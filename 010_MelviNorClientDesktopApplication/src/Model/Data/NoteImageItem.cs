/*
 * Models an image placed on a note page and drives its whole image lifecycle. A locally saved file
 * is shown first, then uploaded or copied on the server, then replaced by an image downloaded from
 * a server URI. Setting ImageUri queues a BitmapImage load on the UI dispatcher. The download
 * handlers freeze the finished bitmap, publish it through ImageSource, make the item selectable
 * and delete the earlier temp file. UploadNoteImageAsync and CopyNoteImageAsync first wait until
 * the owning note exists, then call the API service, mark the image saved and rebuild ImageUri,
 * which starts the download; the bitmapImage field marks the newest load so that older results are
 * dropped.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    using log4net;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using MelviNor.Client;
    using System.Threading.Tasks;
    using MelviNor.Client.RestApiClient;
    using MelviNor.Client.RestApiClient.MetaData;
    using MelviNor.Client.UIFramework.View.Controls.Dialogs;
    using MelviNor.Client.Utilities;
    using MelviNor.Client.Desktop.Application.Resources;

    public class NoteImageItem : NoteItem
    {
        /// <summary>
        /// The logger is named after the declaring type of this initializer, which is
        /// NoteImageItem.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public string ImageUri 
        { 
            get 
            { 
                return _ImageUri; 
            } 
            set 
            {
                // Only a changed URI starts a load; assigning the same string again leaves the
                // current image alone. A failure while queueing the load is logged and leaves the
                // item unselectable.
                if (_ImageUri != value)
                {
                    _ImageUri = value;

                    try
                    {
                        ReloadImageSource(value);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        IsSelectable = false;
                    }
                }
            } 
        }

        /// <summary>
        /// Reloads the image source from the special uri.
        /// </summary>
        /// <param name="imageUri">The URI of the image to reload</param>
        private void ReloadImageSource(string imageUri)
        {
            // The bitmap is built inside a BeginInvoke callback, so it is created on the UI thread
            // and the setter returns before loading starts. Each run replaces bitmapImage, which
            // is how the handlers later recognize results from older loads as stale.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads the whole image into memory when loading finishes, so the
                    // bitmap does not keep depending on its source.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    // An unparsable or relative URI string makes new Uri throw, and the catch
                    // below handles it.
                    bitmapImage.UriSource = new Uri(imageUri);
                    // The failure handler is in place before EndInit, so it is attached as soon as
                    // loading begins.
                    bitmapImage.DownloadFailed += BitmapImage_DownloadFailed;
                    bitmapImage.EndInit();

                    // For a remote URI, EndInit only starts the download and completion arrives
                    // through the event. A file or cached source is already loaded when EndInit
                    // returns, so the completion handler is run directly with the bitmap as
                    // sender.
                    if (bitmapImage.IsDownloading)
                    {
                        bitmapImage.DownloadCompleted += bitmapImage_DownloadCompleted;
                    }
                    else
                    { // if the picture is cached
                        bitmapImage.DownloadCompleted -= bitmapImage_DownloadCompleted;
                        bitmapImage_DownloadCompleted(bitmapImage, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // On any exception both handlers are detached and IsUpdatingDetails is
                    // cleared. ImageSource is not set, so the retry check in the ImageSource
                    // getter can start a new load later.
                    logger.Error(ex);
                    bitmapImage.DownloadCompleted -= bitmapImage_DownloadCompleted;
                    bitmapImage.DownloadFailed -= BitmapImage_DownloadFailed;

                    IsUpdatingDetails = false;
                }
            }));
        }

        /// <summary>
        /// Runs on the UI thread, either from the DownloadCompleted event or directly from
        /// ReloadImageSource. Both handlers are detached from the finished bitmap first, so each
        /// bitmap reports at most once, even when it turns out to be stale.
        /// </summary>
        private void bitmapImage_DownloadCompleted(object sender, EventArgs e)
        {
            var completedImage = (BitmapImage)sender;
            completedImage.DownloadFailed -= BitmapImage_DownloadFailed;
            completedImage.DownloadCompleted -= bitmapImage_DownloadCompleted;

            // A bitmap that has since been replaced by a newer load is ignored.
            if (completedImage != bitmapImage)
            {
                return;
            }

            // Freezing makes the bitmap immutable and readable from any thread before bindings
            // receive it through ImageSource.
            bitmapImage.Freeze();
            ImageSource = bitmapImage;
            IsSelectable = true;
            IsUpdatingDetails = false;

            // The optional callback from the drawing constructor is told only after the new source
            // is in place.
            if (imageSourceReloaded != null)
            {
                imageSourceReloaded(this);
            }
            if (ImageLocalUri == null)
            {
                return;
            }
            // ImageLocalUri is cleared before the file is deleted, and setting it to null does not
            // touch ImageSource, so the downloaded bitmap stays shown. Example: a drawn image is
            // shown from its temp path, is uploaded and downloaded, and then the temp path is
            // dropped and the file is deleted.
            string _ImageLocalUri = ImageLocalUri;
            ImageLocalUri = null;
            // delete temp image existing before this ImageUri was set.
            InkModel.DeleteTempImage(_ImageLocalUri);
        }

        /// <summary>
        /// On failure only the handlers are detached and IsUpdatingDetails is cleared. bitmapImage
        /// keeps the failed bitmap, so if imageSource is still null, the next read of ImageSource
        /// starts a fresh load.
        /// </summary>
        private void BitmapImage_DownloadFailed(object sender, ExceptionEventArgs e)
        {
            var failedImage = (BitmapImage)sender;
            failedImage.DownloadFailed -= BitmapImage_DownloadFailed;
            failedImage.DownloadCompleted -= bitmapImage_DownloadCompleted;

            IsUpdatingDetails = false;

            App.logger.ErrorFormat("Failed to Download Note Image");
            App.logger.ErrorFormat(e.ErrorException.Message);
            App.logger.ErrorFormat(e.ErrorException.StackTrace);
        }

        /// <summary>
        /// Gets or sets the local URI pointing to a locally saved image (usually temp)
        /// </summary>
        public string ImageLocalUri 
        { 
            get 
            { 
                return _ImageLocalUri; 
            } 
            set 
            {
                // A non-null path makes the item unselectable and shows the local image straight
                // away. The item stays unselectable until a server download completes. Null only
                // clears the field, and a failed load of the local image is logged while the
                // previous ImageSource is kept.
                if (_ImageLocalUri != value)
                {
                    _ImageLocalUri = value;

                    if (value != null)
                    {
                        IsSelectable = false;
                        try
                        {
                            ImageSource = ImageSourceFactory.FromUri(new Uri(value));
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                    }

                }
            } 
        } 

        /// <summary>
        /// Represents if this NoteImage was saved and is immutable
        /// </summary>
        public bool IsImageSaved 
        {
            get
            {
                return _IsImageSaved;
            }
            set
            {
                // Within this class it is set to true only after a successful upload or copy.
                if (_IsImageSaved != value)
                {
                    _IsImageSaved = value;
                    OnPropertyChanged("IsImageSaved");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageSource for this Image
        /// </summary>
        public ImageSource ImageSource 
        {
            get
            {
                // Retry on read: if no source has been published and the last bitmap is no longer
                // downloading (it failed, or it threw before EndInit), the bitmap is dropped and
                // ImageUri is loaded again. Clearing bitmapImage first stops further reads from
                // queueing more loads until the dispatcher creates the new bitmap.
                if(imageSource == null && bitmapImage != null && !bitmapImage.IsDownloading)
                {
                    bitmapImage = null;
                    ReloadImageSource(ImageUri);
                }
                
                return imageSource; 
            }
            set 
            {
                if (imageSource != value)
                {
                    imageSource = value;

                    OnPropertyChanged("ImageSource");
                }
            } 
        }   

        /// <summary>
        /// Gets or sets the Image ID. The id links the file representation of the image with the NoteImageItem.
        /// </summary>
        public Guid ImageId 
        { 
            get 
            { 
                return _ImageId; 
            } 
            set 
            {
                if (_ImageId != value)
                {
                    _ImageId = value;
                    OnPropertyChanged("ImageId");
                }
            } 
        } private Guid _ImageId = Guid.Empty;

        #region Construction
        public double Aspect { get; private set; }
        /// <summary>
        /// Set only by the second constructor; every outcome of a load (completion, failure or
        /// exception) sets it back to false.
        /// </summary>
        public bool IsUpdatingDetails { get; private set; }
        

        /// <summary>
        /// This constructor only gets called when drawing a new image to an existing note.
        /// </summary>
        public NoteImageItem(NotePage parent, double width, double height, Action<NoteImageItem> imageSourceReloaded=null, INoteImageItemEventListener eventListener = null)
            : base(parent, eventListener)
        {
            // Width and Height are set before Init because Init derives Aspect from them; for
            // example, 400 by 300 gives an Aspect of about 1.333. The base constructor has already
            // assigned a new Guid and called OnNoteItemCreated, and OnNoteImageItemCreated follows
            // once the image fields are set.
            Width = width;
            Height = height;
            Init(eventListener);
            this.imageSourceReloaded = imageSourceReloaded;

            this.eventListener.OnNoteImageItemCreated(this);
        }

        public NoteImageItem(NotePage parent, Guid id, double width, double height, INoteImageItemEventListener eventListener = null, bool isUpdatingDetails = false)
            : base(parent, id, eventListener)
        {
            Width = width;
            Height = height;
            // The given id is kept, and neither this constructor nor the base constructor it calls
            // raises a created callback.
            IsUpdatingDetails = isUpdatingDetails;
            Init(eventListener);
        }


        public NoteImageItem()
        {
            // Width and Height are still 0 here, so Aspect becomes 0/0, which is NaN, and the
            // default listener is used.
            Init(null);
        }

        private void Init(INoteImageItemEventListener eventListener)
        {
            // Aspect is computed once; later changes to Width or Height do not update it.
            Aspect = Width / Height;
            this.eventListener = eventListener ?? new DefaultNoteImageItemEventListener();
        }
        #endregion
      

        private Action<NoteImageItem> imageSourceReloaded;
        private string _ImageUri;
        private bool _IsImageSaved = false;
        private string _ImageLocalUri;
        private ImageSource imageSource;
        private INoteImageItemEventListener eventListener;
        private BitmapImage bitmapImage;

        /// <summary>
        /// Uploads the image of the given note.
        /// </summary>
        /// <param name="apiService">The api service object.</param>
        public async Task<bool> UploadNoteImageAsync(IAPIService apiService)
        {
            // The owning note (Parent.Parent) must exist on the server first. A failed or unknown
            // status returns false without uploading, and a note that is still being created is
            // awaited.
            switch (Parent.Parent.CreateStatus)
            {
                case CreateStatus.CreateFailed:
                    return false;
                case CreateStatus.Creating:
                    var result = await Parent.Parent.IsCreatedAsync();
                    if (!result)
                        return false;
                    break;
                case CreateStatus.Created:
                    break;
                default:
                    return false;
            }

            // The file at ImageLocalUri is the one that gets uploaded.
            return await UploadNoteImage(apiService, ImageLocalUri);
        }


        /// <summary>
        /// Uploads a new note image.
        /// If the image upload was successful the NoteId and the ImageUri is set.
        /// </summary>
        private Task<bool> UploadNoteImage(IAPIService apiService, string filePath)
        {
            // Turns the callback-based upload API into a Task: the callback completes the
            // TaskCompletionSource with false on error and true on success.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // After the callback come the original file id (null for an independent note), the
            // note id and the local file path.
            apiService.UploadNoteImage
                (
                    rp =>
                    {
                        if (rp.HasError)
                        {
                            // The dialog is marshalled to the UI dispatcher because the callback
                            // is not assumed to run on the UI thread. The result is set without
                            // waiting for the dialog.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                Parent.Parent._DialogPerWindow.ShowMessage(Strings.SaveImageFileFailed, MessageDialogStyle.Affirmative);
                            }));
                            tcs.TrySetResult(false);
                            return;
                        }

                        // The server's image id becomes ImageId. UpdateImageUri then sets
                        // ImageUri, which starts downloading the uploaded image and, once that is
                        // done, deletes the local temp file.
                        ImageId = new Guid(rp.Result.ImageId);
                        IsImageSaved = true;

                        UpdateImageUri(apiService);

                        tcs.TrySetResult(true);
                    }, 
                    this.Parent.Parent.IsIndependentNote ? null : this.Parent.Parent.OrignalFileId.ToString(), 
                    this.Parent.Parent.NoteId.ToString(), 
                    filePath
                );

            return tcs.Task;

        }


        public async Task<bool> CopyNoteImageAsync(IAPIService apiService, Guid sourceNoteId, Guid copiedImageId)
        {
            switch (Parent.Parent.CreateStatus)
            {
                case CreateStatus.CreateFailed:
                    return false;
                case CreateStatus.Creating:
                    var result = await Parent.Parent.IsCreatedAsync();
                    if (!result)
                        return false;
                    break;
                case CreateStatus.Created:
                    break;
                default:
                    return false;
            }

            return await CopyNoteImage(apiService, sourceNoteId, copiedImageId);
        }

        /// <summary>
        /// Copies an image from a source and gives it a new id.
        /// </summary>
        /// <param name="apiService">API Service object</param>
        /// <param name="sourceNoteId">Note is from where the image will be copied</param>
        /// <param name="copiedImageId">Id of the image copy</param>
        private async Task<bool> CopyNoteImage(IAPIService apiService, Guid sourceNoteId, Guid copiedImageId)
        {
            var result = await apiService.CopyNoteImage(Parent.Parent.NoteId.ToString(), sourceNoteId.ToString(), copiedImageId.ToString());
            if (result.HasError)
            {
                // Unlike the upload, the error dialog is awaited here before false is returned.
                await Parent.Parent._DialogPerWindow.ShowMessage(Strings.CopyImageFileFailed, MessageDialogStyle.Affirmative);
                return false;
            }

            // UpdateImageUri reads the current ImageId, which this method leaves unchanged, so the
            // new URI names copiedImageId only if ImageId already holds that value.
            IsImageSaved = true;


            UpdateImageUri(apiService);
            return true;
        }

        public void UpdateImageUri(IAPIService apiService)
        {
            // Both forms end in images/{ImageId}?sessionid={SessionID}. For an independent note
            // the path is {ApiUrl}/notes/{NoteId}/… and argument 1, the file id, is not used by
            // the format; otherwise it is {ApiUrl}/files/{OrignalFileId}/notes/{NoteId}/….
            // Assigning ImageUri starts a reload only if the string differs.
            if (Parent.Parent.IsIndependentNote)
            {
                ImageUri = string.Format("{0}/notes/{2}/images/{3}?sessionid={4}", apiService.ApiUrl, Parent.Parent.OrignalFileId.ToString(), Parent.Parent.NoteId.ToString(), ImageId.ToString(), apiService.SessionID);
            }
            else
                ImageUri = string.Format("{0}/files/{1}/notes/{2}/images/{3}?sessionid={4}", apiService.ApiUrl, Parent.Parent.OrignalFileId.ToString(), Parent.Parent.NoteId.ToString(), ImageId.ToString(), apiService.SessionID);
        }

        public void Update(NoteImageItem newImage)
        {
            // Only the base fields (position, size and Action) are copied; image fields such as
            // ImageUri and ImageId are left unchanged.
            base.Update(newImage);
        }
    }
}
