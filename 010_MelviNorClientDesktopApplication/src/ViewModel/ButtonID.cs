namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The toolbar buttons; the name of each is also the key of its icon in
    /// AbstractToolbarViewModel.TOIcons.
    /// </summary>
    internal enum ButtonID
    {
        Mouse,
        Pen,
        LaserPointer,
        Select,
        Eraser,
        Text,
        Image,
        FromUploadImageFile,
        FromScreenCapture,
        Undo,
        Redo,
        Delete,
        Cut,
        Copy,
        Paste,
        SwitchLayer,
        PreviousPage,
        NextPage,
        ZoomIn,
        ZoomOut,
        icon_freeze_pane,
        Actual_Size_Settting,
        Bookmark,
        PageGuide,
        SplitView,
        MaintainZoomView,
        BookReader
    }
}
