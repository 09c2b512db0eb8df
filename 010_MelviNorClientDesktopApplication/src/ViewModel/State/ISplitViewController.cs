/*
 * Declares the split-view state of a document view. It covers whether split view is allowed and
 * switched on, book reader mode, page changes for each side, a callback for turning split view
 * off, and the current FileChapterMode.
 */
using System;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using System.Windows.Media.Imaging; //FC6.0

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    /// <summary>
    /// 資料リスト画面から遷移してきた際、2画面表示ができるかを扱うクラス
    /// 1.3時間以上のものはブックリーダ
    /// 2.3時間以内の場合は3ページ未満であること
    /// </summary>
    public interface ISplitViewController
    {
        /// <summary>
        /// 表示設定の有効状態を計算し返す
        /// ブックリーダモードもしくは、ページ数が３以下の場合はfalse
        /// </summary>
        bool CanDisplaySplitView { get; }

        /// <summary>
        /// Togglebutton用のプロパティ
        /// </summary>
        bool IsSplitViewOn { get; set; }

        bool IsBookReaderMode { get; set; }

        void ChangeRightSideViewPage(int pageIndex);
        void ChangeLeftSideViewPage(int pageIndex);

        /// <summary>
        /// Settable, so the owner can assign the action that turns split view off.
        /// </summary>
        Action SplitViewTurnOff { get; set; }

        FileChapterMode FileChapterMode { get; }
    }
}
