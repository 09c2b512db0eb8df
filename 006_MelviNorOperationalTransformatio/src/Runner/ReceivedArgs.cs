using System;

namespace MelviNor.Utilities.Runner
{
	/// <summary>
	/// canProcessReceive starts false, so a handler must set it to true to allow processing.
	/// </summary>
	public class ReceivedArgs : EventArgs
	{
		/// <summary>
		/// 処理を進行しても良いか否か
		/// </summary>
		public bool canProcessReceive { get; set; }
	}
}
