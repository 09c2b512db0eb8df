/*
 * Shows a notification window for a received chat message, using the given view model as its data
 * context, and closes itself when that view model raises Closed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.UIFramework.View.Controls.Notifications;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	/// <summary>
	/// ChatReceivedMessageNotificationWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	[SuppressMessage("ReSharper", "RedundantNameQualifier")]
	public partial class ChatReceivedMessageNotificationWindow : BaseNotificationWindow
	{
		internal ChatReceivedMessageNotificationWindow(ChatMessageReceiveNotifyMessageViewModel vm)
		{
			DataContext = vm;

			// The lambda captures this window, so the view model keeps a reference to it for as
			// long as the subscription lasts.
			vm.Closed += (sender, args) => Close();

			InitializeComponent();
		}
	}
}
