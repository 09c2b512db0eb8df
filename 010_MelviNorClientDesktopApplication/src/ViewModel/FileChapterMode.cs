namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>表紙のモードを表します。</summary>
    public enum FileChapterMode
    {
        /// <summary>表紙の閲覧モードです。</summary>
        View,
        /// <summary>表紙を追加するモードです。</summary>
        Add,
        /// <summary>表紙を編集するモードです。</summary>
        Edit,

        /// <summary>編集中</summary>
        Editing,

        /// <summary>再配置</summary>
        Reorder,

        /// <summary>表紙関係のモードでがないときのモードです。</summary>
        None,
    }
}
