/*
 * A plain holder of eight settable interface references covering note, content, page guide, page
 * view, toolbar, page item, laser pointer and app-share mode events. It has no logic, so each
 * property stays null until a caller assigns it.
 */
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModels
{
    class AppShareNoteListener
    {
        public INoteEventListener NoteEventListener { get; set; }
        public IContentEventListener ContentEventListener { get; set; }
        public IPageGuideController PageGuideController { get; set; }
        public ITOPageViewListener PageViewListener { get; set; }
        public IToolbarController ToolbarController { get; set; }
        public INotePageItemsEventListener NotePageItemsEventListener { get; set; }
        public ILaserPointerEventListener LaserPointerEventListener { get; set; }
        public IAppShareModeEventListener AppsShareModeEventListener { get; set; }
    }
}
