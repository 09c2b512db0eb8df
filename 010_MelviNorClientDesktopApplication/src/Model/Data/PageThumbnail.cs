/*
 * Holds static page thumbnail sizes of 128 by 96 and a locator border width of 3; these are plain
 * fields that any code can reassign.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public static class PageThumbnail
    {
        public static double WIDTH = 128.0;
        public static double HEIGHT = 96.0;
        public static double BASEBORDERWIDTHFORLOCATOR = 3.0;
    }
}
