/*
 * Lets any IList act as a FIFO queue: Enqueue appends at the end, and Dequeue removes index 0.
 */
using System.Collections.Generic;

namespace MelviNor.Client.Desktop.Application.Helper
{
	public static class ListExtensions
	{
		public static T Dequeue<T>(this IList<T> self)
		{
			T item = self[0];
			self.RemoveAt(0);
			return item;
		}

		public static void Enqueue<T>(this IList<T> self, T item)
		{
			self.Add(item);
		}
	}
}
