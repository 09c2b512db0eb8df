namespace MelviNor.Client.Desktop.Application.ViewModel.Control
{
    /// <summary>検索対象をあらかじめ絞り込む場合の会議ルームの範囲の設定</summary>
    internal enum SearchMeetingRoomType
    {
        /// <summary>会議ルームの指定を考慮しなくていけない場合</summary>
        All,
        /// <summary>会議ルーム関連の検索実行時の会議ルーム指定 423967対応</summary>
        SpecificRoom,
        /// <summary>会議ルーム以外の資料</summary>
        NoRoom,
        /// <summary> 会議ルームの資料 </summary>
        WithRoom
    }
}
