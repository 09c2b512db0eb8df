/*
 * Holds the title and text of an input prompt with change notification. It adds derived flags
 * saying whether the text may be submitted and whether it reads as a number with at most two
 * digits after a dot.
 */
using System;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
	public class InputOption : ModelBase
	{
		private string _InputTitle;

		public string InputTitle
		{
			get
			{
				return _InputTitle;
			}
			set
			{
				if (_InputTitle != value)
				{
					_InputTitle = value;
					OnPropertyChanged(nameof(InputTitle));
				}
			}
		}

		private string _InputText;

		public string InputText
		{
			get
			{
				return _InputText;
			}
			set
			{
				if (_InputText != value)
				{
					_InputText = value;
					OnPropertyChanged(nameof(InputText));
					// These two properties are computed from InputText, so their change is
					// announced here whenever the text changes.
					OnPropertyChanged(nameof(HasInputValue));
					OnPropertyChanged(nameof(IsValidInput));
				}
			}
		}

		public bool HasInputValue
		{
			get
			{
				// With AllowEmptyInput set, blank or whitespace text still counts as having a
				// value.
				if (AllowEmptyInput)
				{
					return true;
				}
				return !String.IsNullOrWhiteSpace(InputText);
			}
		}

		public bool IsValidInput
		{
			get
			{
				if (string.IsNullOrWhiteSpace(InputText))
				{
					return false;
				}
				// For example, "12.5" splits into "12" and "5" and goes on to parsing. "1.234"
				// fails on three fraction digits, "1.2.3" fails with three parts, and ".5" or
				// "12." fail on an empty side.
				if (InputText.IndexOf('.') >= 0)
				{
					string[] inputElements = InputText.Split('.');
					if (inputElements.Length > 2)
					{
						return false;
					}

					if (string.IsNullOrWhiteSpace(inputElements[0].Trim()))
					{
						return false;
					}

					if (string.IsNullOrWhiteSpace(inputElements[1].Trim()))
					{
						return false;
					}

					if (inputElements[1].Length > 2)
					{
						return false;
					}
				}
				double result;
				// Text without a dot, such as "42", reaches here directly. TryParse then decides
				// using the current culture's number format.
				return double.TryParse(InputText, out result);

			}
		}

		private int _MaxInputLength;

		public int MaxInputLength
		{
			get
			{
				return _MaxInputLength;
			}
			set
			{
				SetProperty(ref _MaxInputLength, value, nameof(MaxInputLength));
			}
		}

		public bool AllowEmptyInput
		{
			get;
			set;
		}

	}
}
