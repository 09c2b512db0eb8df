/*
 * Code-behind for the participant list panel that tells the participant list view model when a
 * storyboard has finished, by running its ParticipantItemAnimationCompleted command with no
 * parameter.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using MelviNor.Client.Desktop.Application.ViewModel;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// ParticipantListPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class ParticipantListPanel : System.Windows.Controls.UserControl
    {
        public ParticipantListPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// アニメーション完了時の処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベンド引数</param>
        private void Storyboard_Completed(object sender, System.EventArgs e)
        {
            var participantListViewModel = this.DataContext as ParticipantListViewModel;
            // The as-cast yields null when DataContext is unset or of another type, and the
            // completion is then ignored instead of throwing.
            if (participantListViewModel == null)
            {
                return;
            }
            participantListViewModel.ParticipantItemAnimationCompleted.Execute(null);
        }

    }
}
