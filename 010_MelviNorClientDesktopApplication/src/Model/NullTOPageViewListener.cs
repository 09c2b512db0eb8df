/*
 * Page-view listener whose stretch flag is a plain stored value, false until something sets it.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// 不做任何的有些可能null操作.
    /// </summary>
    class NullTOPageViewListener : ITOPageViewListener
    {
        public bool IsStretchViewbox { get; set; }
    }
}
