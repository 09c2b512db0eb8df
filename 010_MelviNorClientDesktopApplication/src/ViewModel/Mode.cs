namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>会議内のモードです。</summary>
    public enum Mode
    {
        /// <summary>なにもないモードです。</summary>
        None,
        /// <summary>マウスモードです。</summary>
        Mouse,
        /// <summary>ペンモードです。</summary>
        Pen,
        /// <summary>消しゴムモードです。</summary>
        Eraser,
        /// <summary>レーザーポインタモードです。</summary>
        LaserPointer,
        /// <summary>非選択のモードです。</summary>
        NoSelect
    }
}
