namespace MelviNor.Client.Desktop.Application.ViewModel.Window
{
    /// <summary>
    ///  画面にカーソルを移動したときにカーソルの動きによって処理を変更するために用意したEnumです
    /// 223171対応
    /// </summary>
    public enum ScreenCaptureAction
    {
        /// <summary>
        /// なにもできない状態
        /// </summary>
        PreCapture,

        /// <summary>
        /// ドラックでなにかを行える状態
        /// </summary>
        ScreenCapture
    }
}
