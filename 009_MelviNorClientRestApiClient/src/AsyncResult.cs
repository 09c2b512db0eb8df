using System;

namespace MelviNor.Client.RestApiClient
{
	/// <summary>
	/// Result class for asynchronous call
	/// </summary>
	/// <typeparam name="T">returned type</typeparam>
	public class AsyncResult<T> : EventArgs
	{
		/// <summary>
		/// return data
		/// </summary>
		public T Result { get;private set; }

		/// <summary>
		/// exception data
		/// </summary>
		public Exception Exception { get; private set; }

		/// <summary>
		///  Elbezo error message
		/// </summary>
		public string ErrorMessage { get; private set; }
		
		/// <summary>
		/// whether has error
		/// </summary>
		public bool HasError
		{
			get 
			{ 
				// An empty ErrorMessage counts as no error, so only a real exception or non-empty
				// text marks failure.
				return (Exception != null || !String.IsNullOrEmpty(ErrorMessage));
			}
		}

		/// <summary>
		/// has cancelled
		/// </summary>
		public bool Cancelled { get; private set; }

		/// <summary>
		/// Display error message
		/// </summary>
		public string DisplayErrorMessage 
		{ 
			get
			{
				// Starts empty so callers get an empty string, never null, when there is no error.
				var result = "";
				// The exception's message wins when both an exception and an error message are
				// set.
				if (Exception != null)
				{
					result = Exception.Message;
				}
				else if (!String.IsNullOrEmpty(ErrorMessage))
				{
					result = ErrorMessage;
				}
				return result;
			}
		}
		
		/// <summary>
		/// Constructor where calls successfully and returns value
		/// </summary>
		/// <param name="result">return data</param>
		/// <param name="cancelled">cancelled</param>
		public AsyncResult(T result, bool cancelled = false)
		{
			this.Result = result;
			// Exception and ErrorMessage stay null here, so HasError is false even when cancelled.
			this.Cancelled = cancelled;
		}

		/// <summary>
		/// Constructor where calls successfully but API returns error data
		/// </summary>
		/// <param name="result">return data</param>
		/// <param name="errorMessage">elbezo error message</param>
		public AsyncResult(T result, String errorMessage)
		{
			this.Result = result;
			this.Cancelled = false;
			// Result may still hold data while HasError is true.
			this.ErrorMessage = errorMessage;
		}

		/// <summary>
		/// Constructor for the result when an exception occurs
		/// </summary>
		/// <param name="exception">exception object</param>
		public AsyncResult(Exception exception)
		{
			// Result stays default(T) and Cancelled stays false.
			this.Exception = exception;
		}

		/// <summary>
		/// Constructor for the result when an exception occurs
		/// </summary>
		/// <param name="exception">exception object</param>
		public AsyncResult(Exception exception, String errorMessage)
		{
			this.Exception = exception;
			// DisplayErrorMessage still shows the exception's message, not this text.
			this.ErrorMessage = errorMessage;
		}
	}
}
