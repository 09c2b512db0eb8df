namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>一覧の並び替え種類です。</summary>
    public enum SortType
    {
        /// <summary>名前順で並び替える場合</summary>
        Name,
        /// <summary>更新順で並び替える場合</summary>
        Date,
        /// <summary>サイズ順で並び替える場合</summary>
        Size
    }
}
