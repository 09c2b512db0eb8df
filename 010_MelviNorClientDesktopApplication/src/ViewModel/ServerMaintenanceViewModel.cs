/*
 * Holds the byte content passed in at construction and exposes it to the view. The close command
 * clears that content, raises Closed, and then disposes the view model, in that order.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel
{
	using System;
	using System.Windows;
	using System.Windows.Input;

	using MelviNor.Client.UIFramework;
	using MelviNor.Client.Utilities;

	internal class ServerMaintenanceViewModel : ModelBase
	{
		private byte[] responseHeaderContent;
		public event EventHandler Closed;

		public ServerMaintenanceViewModel(byte[] content)
		{
			ResponseHeaderContent = content;
		}

		public byte[] ResponseHeaderContent
		{
			get => responseHeaderContent;
			private set => SetProperty(ref responseHeaderContent, value);
		}

		private RelayCommand closeCommand;
		public ICommand CloseCommand
		{
			get
			{
				return closeCommand ?? (closeCommand = new RelayCommand(p =>
				{
					// The content is cleared and Closed is raised before Dispose runs.
					ResponseHeaderContent = null;
					EventHandlerHelper.RaiseEvent(Closed, this);
					Dispose();
				}));
			}
		}
	}
}
