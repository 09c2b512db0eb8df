/*
 * Runs queued work on dedicated threads, with a semaphore capping how many run at once. Each
 * Enqueue queues an item and starts a task. That task takes a slot, waits on the receive signal
 * and polls OnReceived until subscribers allow it or the runner is disposed, then runs the head
 * item on a new thread. Failed items are requeued with one fewer retry when RetryOnError is set.
 * Dispose makes later Enqueue calls throw and can wait for running items to finish.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MelviNor.Utilities.Runner
{
	public class SlotRunner : IDisposable
	{
		/// <summary>
		/// Receives the retries still left for this item; returning false counts as a failure and,
		/// with RetryOnError on, causes a requeue.
		/// </summary>
		public delegate bool RetryableFunction(int remainingRetryCount);

		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly AutoResetEvent enqueueEvent = new AutoResetEvent(false);
		/// <summary>
		/// Set after each item finishes so Dispose(true) can wake and re-check runningNum.
		/// </summary>
		private readonly AutoResetEvent completeEvent = new AutoResetEvent(false);

		public event EventHandler<ReceivedArgs> OnReceived;
		/// <summary>
		/// Manual-reset, so while set every waiting task passes; resetting it holds all tasks
		/// before they dequeue.
		/// </summary>
		private ManualResetEvent canProcessReceiveSignal = new ManualResetEvent(true);

		private class RetryableFunctionQueueItem
		{
			public RetryableFunction Function { get; set; }
			public int RemainingRetryCount { get; set; }
		}
		private ConcurrentQueue<RetryableFunctionQueueItem> actionQueue = new ConcurrentQueue<RetryableFunctionQueueItem>();
		private object disposeLock = new object();
		private bool isDisposed = false;
		private Semaphore _pool;
		private int runningNum = 0;

		/// <summary>
		/// Default 2: with RetryOnError on, a failing item runs at most three times.
		/// </summary>
		private int retryCount = 2;

		public int RetryDelay { get; set; }

		private bool retryOnError = false;

		public bool RetryOnError
		{
			get { return retryOnError; }
			set { retryOnError = value; }
		}

		public int RetryCount
		{
			get { return retryCount; }
			set { retryCount = value; }
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="slotNumber">Number of threads</param>
		/// <param name="useBackgroudThread">if true, Main thread doesn't wait for Dispose, otherwise main thread wait for completion of all process.</param>
		public SlotRunner(int slotNumber, bool useBackgroudThread = false)
		{
			// Starts at zero and is released slotNumber times, so all slots are free at once;
			// slotNumber must be at least 1 for the Semaphore constructor.
			_pool = new Semaphore(0, slotNumber);
			_pool.Release(slotNumber);
			logger.DebugFormat("SlotRunner releasing {0}", slotNumber);
			enqueueEvent.Reset();
		}

		public void SetCanProcessReceiveSignal(ManualResetEvent manualResetEvent)
		{
			canProcessReceiveSignal = manualResetEvent;
		}

		/// <summary>
		/// Add processing function
		/// </summary>
		/// <param name="action">fucntion</param>
		public void Enqueue(Action action)
		{
			// The wrapper always reports success, so a plain action is retried only when it
			// throws, which InvokeOne treats as failure.
			Enqueue(c =>
			{
				action();
				return true;
			});
		}

		/// <summary>
		/// Add processing funtion
		/// </summary>
		/// <param name="function">function, which return false on failure</param>
		public void Enqueue(RetryableFunction function)
		{
			Enqueue(function, RetryCount);
		}

		private void Enqueue(RetryableFunction function, int remainingRetryCount)
		{
			lock (disposeLock)
			{
				if (isDisposed) throw new ObjectDisposedException(GetType().Name);
			}
			actionQueue.Enqueue(new RetryableFunctionQueueItem()
			{
				Function = function,
				RemainingRetryCount = remainingRetryCount,
			});

			// One task per item; each task dequeues whichever item is at the head when it gets
			// through, so the number of tasks matches the number of items.
			Task.Factory.StartNew(() =>
			{
				ProcessActionQueue();
			});
			enqueueEvent.Set();
		}

		private void ProcessActionQueue()
		{
			RetryableFunctionQueueItem retryableFunction;
			logger.Debug("SlotRunner waiting for one");
			// Until SetCanProcessReceiveSignal hands in another signal, the runner's own set signal
			// lets every item through.
			_pool.WaitOne();
			logger.Debug("SlotRunner waiting for imeLockEvent");
			// If a handler answers false the task waits on the signal again and re-polls; once
			// disposed the loop is skipped and the item still runs.
			while (!isDisposed)
			{
				canProcessReceiveSignal.WaitOne();
				if (FireReceivedEvent())
				{
					break;
				}
			}

			logger.Debug("SlotRunner obtained one");
			if (actionQueue.TryDequeue(out retryableFunction))
			{
				Interlocked.Increment(ref runningNum);
				new Thread(
					 () => InvokeOne(retryableFunction.Function, retryableFunction.RemainingRetryCount))
					 .Start();
			}
		}

		/// <summary>
		/// Handlers share one args object that starts as true, so with no subscribers the answer is
		/// true and the last handler to write decides.
		/// </summary>
		private bool FireReceivedEvent()
		{
			var e = new ReceivedArgs();
			// オペレーションを処理してよい
			e.canProcessReceive = true;
			EventHandler<ReceivedArgs> eventHandler = OnReceived;
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
			return e.canProcessReceive;
		}

		public bool IsEmpty { get { return actionQueue.IsEmpty; } }

		public int Count { get { return actionQueue.Count; } }

		public void Dispose()
		{
			logger.Debug("disposing slotrunner");
			Dispose(true);
		}

		public void Dispose(bool waitTillComplete)
		{
			lock (disposeLock)
			{
				isDisposed = true;
			}
			completeEvent.Reset();
			enqueueEvent.Set();

			if (waitTillComplete)
			{
				while (runningNum != 0)
				{
					completeEvent.WaitOne();
					logger.DebugFormat("disposing runningNum {0}", runningNum);
				}
			}
		}

		private void InvokeOne(RetryableFunction function, int remainingRetryCount)
		{
			bool success = false;
			try
			{
				success = function.Invoke(remainingRetryCount);
			}
			catch (Exception e)
			{
				logger.Error(e);
				success = false;
			}
			finally
			{
				// The slot and count are released before any retry delay, so the sleep holds no
				// slot and the retry competes for a fresh one.
				_pool.Release();
				Interlocked.Decrement(ref runningNum);
				logger.DebugFormat("completed runningNum {0}", runningNum);
				completeEvent.Set();
				logger.Debug("SlotRunner release one");
			}

			if (!success)
			{
				// retryable function returns false on error.
				logger.DebugFormat("Error on executing");
				if (RetryOnError)
				{
					// Example with RetryCount 2: the first run gets 2; on failure it requeues with
					// 1 and logs retry no. 1, then with 0 and retry no. 2; a failure at 0 only
					// logs the warning.
					if (remainingRetryCount > 0)
					{
						remainingRetryCount--;
						logger.DebugFormat("Retrying no. {0}", RetryCount - remainingRetryCount);
						if (RetryDelay > 0)
						{
							logger.DebugFormat("Wait for {0} msec", RetryDelay);
							Thread.Sleep(RetryDelay);
						}
						lock (disposeLock)
						{
							if (!isDisposed)
							{
								logger.DebugFormat("Start to retry");
								Enqueue(function, remainingRetryCount);
							}
							else
							{
								logger.DebugFormat("Disposed. Abort retrying.");
							}
						}
					}
					else
					{
						logger.Warn("Too many errors. Stop retrying.");
					}
				}
			}
		}
	}
}
