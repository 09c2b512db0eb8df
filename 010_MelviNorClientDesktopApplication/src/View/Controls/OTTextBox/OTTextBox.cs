/*
 * A WPF text box that turns local edits into operational-transformation insert and delete
 * operations and applies remote ones. OnTextChanged records each change in textChangeInfoList.
 * Single plain keystrokes and separators are batched behind a five-second DispatcherTimer, while
 * other edits, IME commits, selection moves and focus loss flush at once. A flush merges touching
 * changes and sends one composite operation to the first connection. While a batch is pending or
 * an IME composition is open, the receive signal is reset, and OnReceived refuses incoming work
 * while unsent changes remain.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.OperationalTransformation;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities;
using MelviNor.Utilities.Runner;

namespace MelviNor.Client.Desktop.Application.View.Controls.OTTextBox
{
	/// <summary>
	/// TextBox supporting OT
	/// </summary>
	/// <typeparam name="T">Connection ID type</typeparam>
	public class OTTextBox<T> : TextBox, IDisposable, IOTTextBoxActiveSide
	{
		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public bool IsSubView
		{
			get { return (Boolean)GetValue(IsSubViewProperty); }
			set { SetValue(IsSubViewProperty, value); }
		}

		private static readonly DependencyProperty IsSubViewProperty =
			 DependencyProperty.Register("IsSubView", typeof(bool), typeof(OTTextBox<T>));

		/// <summary>
		/// Stays disabled until OnConnected; a dropped connection disables it again.
		/// </summary>
		public OTTextBox()
		{
			//Service connection is needed, so the textbox shouldn't be editable before connection.
			IsEnabled = false;
			textChangeInfoList = new List<TextChangeInfo<T>>();
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			TextCompositionManager.AddPreviewTextInputHandler(this, OnPreviewTextInput);
			TextCompositionManager.AddPreviewTextInputStartHandler(this, OnPreviewTextInputStart);
			SelectionChanged += OnSelectionChanged;
		}

		public void Dispose()
		{
			if (connection != null)
			{
				connection.Dispose();
			}
			if (otManager != null)
			{
				otManager.OnReceived -= OnReceived;
				otManager.Dispose();
			}

			TextCompositionManager.RemovePreviewTextInputHandler(this, OnPreviewTextInput);
			TextCompositionManager.RemovePreviewTextInputStartHandler(this, OnPreviewTextInputStart);
			SelectionChanged -= OnSelectionChanged;

			if (sendTimer != null)
			{
				sendTimer.Stop();
				sendTimer.Tick -= sendTimer_Elapsed;
				sendTimer = null;
			}
		}

		/// <summary>
		/// Raises OnConnectedToMC only on an actual change; while false, OnTextChanged records and
		/// sends nothing.
		/// </summary>
		public bool IsConnectedToMC
		{
			get { return isConnectedToMC; }
			set
			{
				if (isConnectedToMC == value) return;
				isConnectedToMC = value;
				EventHandlerHelper.Raise(OnConnectedToMC, this);
			}
		}
		public event EventHandler OnConnectedToMC;

		public void SetNetwork(INetworkService<T> otNetworkService)
		{
			// The callback passed in runs whatever action it is given asynchronously on this
			// control's Dispatcher.
			otManager = new OTManager<T>(otNetworkService, true, true, a => { Dispatcher.BeginInvoke(a); });
			otNetworkService.Connected += OnConnected;
			otManager.OnOperation += OnOperation;
			otManager.OnReceived += OnReceived;
		}

		private void OnConnected(object sender, OTConnectedArgs<T> e)
		{
			connection = e.Connection;
			e.Connection.Disconnected += connection_Disconnected;
			IsEnabled = true;
		}

		private void connection_Disconnected(object sender, EventArgs e)
		{
			IsEnabled = false;
		}

		/// <summary>
		/// The applying flag makes OnTextChanged ignore the edits Apply makes, so remote changes
		/// are not sent back.
		/// </summary>
		private void OnOperation(object sender, OperationArgs e)
		{
			OTOperation operation = e.Operation;
			logger.DebugFormat("OnOperation {0}", operation);
			applying = true;
			Apply(operation);
			applying = false;
		}

		/// <summary>
		/// Dispatcher.Invoke blocks the calling thread until the UI thread reads the list; the
		/// answer is false while any local change is still unsent, so remote work waits for the
		/// flush.
		/// </summary>
		private void OnReceived(object sender, ReceivedArgs e)
		{
			logger.DebugFormat("OTTextBox OnReceived");
			Dispatcher.Invoke(() =>
			{
				e.canProcessReceive = textChangeInfoList.Count == 0;
			});

		}

		/// <summary>
		/// Dispatches on runtime type; any other operation type is ignored.
		/// </summary>
		private void Apply(OTOperation o)
		{
			if (o is OTCompositeOperation) Apply((OTCompositeOperation)o);
			else if (o is OTTextInsertOperation) Apply((OTTextInsertOperation)o);
			else if (o is OTTextDeleteOperation) Apply((OTTextDeleteOperation)o);
		}

		private void Apply(OTTextDeleteOperation deleted)
		{
			DeleteText(deleted.Position, deleted.Length);
		}

		private void Apply(OTTextInsertOperation inserted)
		{
			InsertText(inserted.Position, inserted.Text);
		}

		private void Apply(OTCompositeOperation comp)
		{
			// Parts are applied in order, each against the text left by the previous one.
			foreach (OTOperation i in comp.Operations)
			{
				Apply(i);
			}
		}

		private void DeleteText(int pos, int length)
		{
			try
			{
				int originalCursorPos = SelectionStart;
				int originalSelectLength = SelectionLength;

				Text = Text.Remove(pos, length);

				// Deletion before the selection start. Example: selection 10 length 4, delete 4 at
				// 8: start = max(6, 8) = 8, overlap = min(max(12 - 10, 0), 4) = 2, so the
				// selection becomes 8 length 2, the two characters that survived.
				if (pos < originalCursorPos)
				{
					var start = Math.Max(originalCursorPos - length, pos);
					var nextSelectLength = originalSelectLength -
						 Math.Min(Math.Max((pos + length) - originalCursorPos, 0), originalSelectLength);
					Select(start, nextSelectLength);
				}
				else if (pos >= originalCursorPos && pos < originalCursorPos + originalSelectLength)
				{
					// Deletion starting inside the selection. Example: selection 10 length 4,
					// delete 5 at 12: 4 - min(5, 2) = 2, leaving 10 length 2.
					var nextSelectLength = originalSelectLength - Math.Min(length, (originalCursorPos + originalSelectLength) - pos);
					Select(originalCursorPos, nextSelectLength);
				}
				else
				{
					Select(originalCursorPos, originalSelectLength);
				}
			}
			catch (Exception e)
			{
				logger.WarnFormat("Textbox Selection Error. Please do not use Google IME in Windows 8. {0}", e);
			}
		}

		private void InsertText(int pos, string text)
		{
			try
			{
				int originalCursorPos = SelectionStart;
				int originalSelectLength = SelectionLength;

				Select(pos, 0);
				SelectedText = text;

				// Example with selection 10 length 4 and "ab": inserting at 10 or before shifts it
				// to 12 length 4; at 11 to 13 it grows to 10 length 6; at 14 or later it stays.
				if (pos <= originalCursorPos)
				{
					Select(originalCursorPos + text.Length, originalSelectLength);
				}
				else if (pos > originalCursorPos && pos < originalCursorPos + originalSelectLength)
				{
					Select(originalCursorPos, originalSelectLength + text.Length);
				}
				else
				{
					Select(originalCursorPos, originalSelectLength);
				}
			}
			catch (Exception e)
			{
				logger.WarnFormat("Textbox Selection Error. Please do not use Google IME in Windows 8. {0}", e);
			}
		}

		/// <summary>
		/// Scans backwards so each removal leaves unvisited indices unchanged, and sets applying so
		/// its own text changes are not recorded; returns how many '\r' were removed, e.g. 1 for
		/// "a\r\nb".
		/// </summary>
		private int removeCarriageReturn(int offset, int length)
		{
			int count = 0;

			applying = true;
			for (int i = offset + length - 1; i >= offset; i--)
			{
				if (Text[i] == '\r')
				{
					Text = Text.Remove(i, 1);
					count += 1;
				}
			}
			applying = false;

			return count;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			logger.DebugFormat("OTTextBox OnPreviewKeyDown");
			// Records whether this key had neither Alt nor Control and the selection length before
			// the edit; OnTextChanged uses both to decide whether to batch.
			isPlainKeyDown = false;
			lastSelectionLength = SelectionLength;

			if ((Keyboard.Modifiers
				 & (ModifierKeys.Alt | ModifierKeys.Control)) == 0)
			{
				isPlainKeyDown = true;
			}
			base.OnPreviewKeyDown(e);
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			try
			{
				logger.DebugFormat("OTTextBox OnTextChanged isImeComposing = {0}", isImeComposing);

				base.OnTextChanged(e);
				bool isExecuteSimpleOperation = false;

				// A simple operation is a plain keystroke that produced exactly one change adding
				// or removing one character.
				if (isPlainKeyDown && e.Changes != null && e.Changes.Count == 1)
				{
					if ((e.Changes.First().AddedLength == 1 && e.Changes.First().RemovedLength == 0) ||
						 (e.Changes.First().AddedLength == 0 && e.Changes.First().RemovedLength == 1))
					{
						isExecuteSimpleOperation = true;
					}
				}
				// Cleared before the early returns so a later programmatic change is never taken
				// for a keystroke.
				isPlainKeyDown = false;

				if (otManager == null) return;
				if (applying) return;
				if (!IsConnectedToMC) return;

				// Tells the SelectionChanged that follows this edit not to flush.
				isTextChanged = true;

				// A backspace batch is pending; new added text flushes it before the current
				// change is recorded, since SetTextChangeInfoList runs afterwards.
				if (isDeleting)
				{
					bool hasChangesInDelete = false;

					foreach (TextChange tc in e.Changes)
					{
						if (0 < tc.AddedLength)
						{
							hasChangesInDelete = true;
							break;
						}
					}

					if (hasChangesInDelete)
					{
						if (isImeComposing)
						{
							// 未確定の言語文を逐次送信
							sendTextOperationMessage();
						}
						else
						{
							// Windows8ではBackspaceキー押下時にTextChange.AddedLengthが0になる事象への対応。
							sendTextOperationMessage(false);
						}
					}
				}
				else
				{
					if (InputMethod.Current.ImeState == InputMethodState.On && sendTimer != null && sendTimer.IsEnabled)
					{
						sendTextOperationMessage(); // BackSpaceで消した分を含めて送信
					}
				}

				SetTextChangeInfoList(e);

				// During composition changes only accumulate; OnPreviewTextInput sends them on
				// commit.
				if (isImeComposing) return;

				var textChangeInfo = textChangeInfoList.LastOrDefault();
				// Batching rules: a plain backspace, a non-separator character, or a separator
				// that is alone or repeats the previous one restarts the timer; anything else is
				// sent now.
				if (isExecuteSimpleOperation == false)
				{
					// OTTextBoxコントロールに独自に装飾が行われた場合などで一度のTextChangedイベント発生で複数の情報が連なってくるケースに対し、
					// 単発の情報を想定して作られているCanCombineメソッドを使うと情報が連鎖してしまい、意図しない挙動になってしまうから。SUM2300-cp1005
					sendTextOperationMessage();
				}
				else if (textChangeInfo != null && textChangeInfo.RemovedLength == 1 && textChangeInfo.AddedLength == 0)
				{
					//Backspaceなどによるバッファ削除を検知 
					if (lastSelectionLength >= 1)
					{
						sendTextOperationMessage();
					}
					else
					{
						// A plain backspace with no prior selection starts a deletion batch; one
						// that removed a selection was sent above.
						isDeleting = true;
						previousSeparator = null;
						sendTimerStart();
					}
				}
				else if (InputMethod.Current.ImeState == InputMethodState.On)
				{
					sendTextOperationMessage();
				}
				else if ((textChangeInfo != null && textChangeInfo.RemovedLength > 1)
					 || (textChangeInfo != null && textChangeInfo.AddedLength > 1) || (textChangeInfo != null && textChangeInfo.RemovedLength == 1 && textChangeInfo.AddedLength == 1))
				{
					//テキスト置換などのRemove=1 Add=1の１文字の変更以外の場合
					sendTextOperationMessage();
				}
				else if (textChangeInfo != null && textChangeInfo.AddedLength == 1 && CheckSepatatorCharacter(textChangeInfo.AddedString[0]))
				{
					//区切り文字入力検知（' ':半角スペース,'\n':改行,'.':半角ピリオド,',':半角カンマ,'?':半角疑問符,'!':半角エクスクラマーク のいずれかの判定）
					if (textChangeInfoList.Count == 1 || (previousSeparator.HasValue && previousSeparator == textChangeInfo.AddedString[0]))
					{
						// Typing "ab " batches a and b, then the space meets a list of 3 with no
						// previous separator and flushes all three; a space typed next is alone in
						// the list and batches, and another same space extends that batch.
						previousSeparator = textChangeInfo.AddedString[0];
						sendTimerStart();
					}
					else
					{
						sendTextOperationMessage();
					}
				}
				else
				{
					previousSeparator = null;
					sendTimerStart();
				}
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Textbox Selection Error. {0}", ex);
			}
			finally
			{
				// The snapshot is compared against the next change to spot line-ending
				// conversions.
				previousText = Text;
				lastSelectionLength = 0;
			}
		}

		/// <summary>
		/// Marks a chunk as pending and closes the receive signal until the flush; Stop then Start
		/// restarts the wait, so the flush comes five seconds after the last batched keystroke.
		/// </summary>
		private void sendTimerStart()
		{
			isInputtingChunkWithTimeout = true;
			otManager.canProcessReceiveSignal.Reset();

			if (sendTimer == null)
			{
				sendTimer = new DispatcherTimer();
				sendTimer.Interval = TimeSpan.FromSeconds(5d);
				sendTimer.Tick += sendTimer_Elapsed;
				sendTimer.Start();
			}
			else
			{
				sendTimer.Stop();
				sendTimer.Start();
			}
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			logger.DebugFormat("OTTextBox OnLostFocus");
			base.OnLostFocus(e);
			// Flushes on focus loss and drops the timer; the next batched edit creates a new one.
			sendTextOperationMessage();

			if (sendTimer != null)
			{
				sendTimer.Stop();
				sendTimer.Tick -= sendTimer_Elapsed;
				sendTimer = null;
			}
		}

		private void sendTimer_Elapsed(object sender, EventArgs e)
		{
			if (sendTimer == null) return;
			logger.DebugFormat("OTTextBox sendTimer_Elapsed");
			sendTextOperationMessage();
		}

		private bool CheckSepatatorCharacter(char target)
		{
			switch (target)
			{
				case '\n':
				case ' ':
				case '.':
				case ',':
				case '?':
				case '!':
					return true;
			}

			return false;
		}

		/// <summary>
		/// Each record becomes a delete then an insert at the same offset, in recording order, so
		/// each offset holds against the text left by the ones before; only the first connection
		/// receives the composite.
		/// </summary>
		private void sendTextOperationMessage(bool changeIsInputtingChunkWithTimeout = true)
		{
			try
			{
				previousSeparator = null;
				if (sendTimer != null && sendTimer.IsEnabled)
				{
					sendTimer.Stop();
				}

				isDeleting = false;

				// With nothing to send it returns here, but the finally block still runs and may
				// reopen the receive signal.
				if (textChangeInfoList.Count == 0) return;

				CompactTextChanges();   // 連続した変化が同じ箇所で起きている場合、一つの情報に集約する。

				var operations = new List<OTOperation>();
				foreach (var info in textChangeInfoList)
				{
					if (info.RemovedLength > 0)
					{
						operations.Add(new OTTextDeleteOperation(info.Offset, info.RemovedLength));
					}
					if (info.AddedLength > 0)
					{
						operations.Add(new OTTextInsertOperation(info.Offset, info.AddedString));
					}
				}

				textChangeInfoList.Clear();

				if (operations.Count != 0)
				{
					var comp = new OTCompositeOperation(operations);
					logger.DebugFormat("created {0}", comp);
					var connection = otManager.GetConnections().FirstOrDefault();
					if (connection != null)
					{
						otManager.Send(connection.ID, comp);
					}
				}
			}
			catch (Exception e)
			{
				logger.WarnFormat("sendTextOperationMessage Error. {0}", e);
			}
			finally
			{
				// Callers passing false keep the chunk flag, so the receive signal stays closed.
				if (changeIsInputtingChunkWithTimeout)
				{
					isInputtingChunkWithTimeout = false;
					TrySetCanProcessReceiveSignal();
				}
			}
		}

		/// <summary>
		/// Merges each record into the previous merged one when they touch. Backspaces: 5 removed 1
		/// then 4 removed 1 become 4 removed 2. Forward deletes: 4 removed 1 twice become 4 removed
		/// 2. Typing: 3 added "ab" then 5 added "c" become 3 added "abc". Null records stay
		/// separate.
		/// </summary>
		private void CompactTextChanges()
		{
			if (textChangeInfoList == null || textChangeInfoList.Count <= 1) return;

			var result = new List<TextChangeInfo<T>>();
			result.Add(textChangeInfoList[0]);

			for (int i = 1; i < textChangeInfoList.Count; i++)
			{
				var lastIndex = result.Count - 1;
				var last = result[lastIndex];
				var current = textChangeInfoList[i];
				if (last == null || current == null)
				{
					result.Add(current); // 連結しない
				}
				else if (current.RemovedLength > 0 && current.Offset + current.RemovedLength == last.Offset)
				{
					result[lastIndex] = new TextChangeInfo<T>(current.Offset, current.RemovedLength + last.RemovedLength, current.AddedLength + last.AddedLength,
						((current.AddedString == null) ? "" : current.AddedString) + ((last.AddedString == null) ? "" : last.AddedString));
				}
				else if (last.AddedLength == 0 && last.RemovedLength > 0 && last.Offset == current.Offset)
				{
					result[lastIndex] = new TextChangeInfo<T>(last.Offset,
						last.RemovedLength + current.RemovedLength, current.AddedLength, current.AddedString);
				}
				else if (current.RemovedLength == 0 && current.AddedLength > 0 && last.Offset + last.AddedLength == current.Offset)
				{
					result[lastIndex] = new TextChangeInfo<T>(last.Offset, last.RemovedLength,
						last.AddedLength + current.AddedLength, ((last.AddedString == null) ? "" : last.AddedString) + ((current.AddedString == null) ? "" : current.AddedString));
				}
				else
				{
					result.Add(current); // 連結しない
				}
			}

			textChangeInfoList = result;
		}

		private void SetTextChangeInfoList(TextChangedEventArgs e)
		{
			int removeCRIndex = -1;
			foreach (TextChange tc in e.Changes)
			{
				removeCRIndex++;
				// A first change that replaces text with the same text once '\r' is removed is a
				// line-ending conversion: the '\r' are stripped from the box and nothing is
				// recorded.
				if (removeCRIndex == 0 && 0 < tc.RemovedLength && tc.RemovedLength == tc.AddedLength)
				{
					int addedLength;
					var convertedAddedString = Text.Substring(tc.Offset, tc.AddedLength).Replace("\r", "");
					var removedString = previousText.Substring(tc.Offset, tc.RemovedLength);
					if (convertedAddedString == removedString)
					{
						RemoveCarriageReturnFromAddedString(tc, out addedLength);
						continue; // 改行コード変換による無効行動
					}
				}

				var lastChangeInfo = textChangeInfoList.LastOrDefault();
				if (lastChangeInfo != null)
				{
					// A change at the same offset removing exactly what the last record added
					// undoes that insertion, e.g. typing x at 7 then backspacing drops the record
					// so nothing is sent; replacement text gets RemovedLength 0 because the
					// removed characters were never sent.
					if (tc.Offset == lastChangeInfo.Offset && tc.RemovedLength > 0 && tc.RemovedLength == lastChangeInfo.AddedLength)
					{
						//Add後のRemove
						if (lastChangeInfo.RemovedLength == 0)
						{
							textChangeInfoList.RemoveAt(textChangeInfoList.Count - 1);
						}
						else
						{
							lastChangeInfo.AddedLength = 0;
							lastChangeInfo.AddedString = string.Empty;
						}
						if (tc.AddedLength > 0)
						{
							textChangeInfoList.Add(new TextChangeInfo<T>(this, tc, true));
						}
					}
					else
					{
						textChangeInfoList.Add(new TextChangeInfo<T>(this, tc));
					}
				}
				else
				{
					textChangeInfoList.Add(new TextChangeInfo<T>(this, tc));
				}
			}
		}

		public string RemoveCarriageReturnFromAddedString(TextChange change, out int addedLength)
		{
			// Strips '\r' from the added range in the box itself and moves the caret back by the
			// count removed, falling back to the end of the text if that goes negative; pasting
			// "a\r\nb" leaves "a\nb" and an added length of 3.
			var caretIndex = CaretIndex;
			var convertedAddedString = Text.Substring(change.Offset, change.AddedLength).Replace("\r", "");
			int removedLength = removeCarriageReturn(change.Offset, change.AddedLength);
			caretIndex -= removedLength;

			if (caretIndex >= 0) CaretIndex = caretIndex;
			else CaretIndex = Text.Length;

			addedLength = change.AddedLength - removedLength;
			return convertedAddedString;
		}


		private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
		{
			logger.DebugFormat("OTTextBox OnPreviewTextInputStart");
			// Composition began; the receive signal stays closed until it is committed.
			isImeComposing = true;
			otManager.canProcessReceiveSignal.Reset();
		}

		private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			logger.DebugFormat("OTTextBox OnPreviewTextInput");
			if (InputMethod.Current.ImeState == InputMethodState.On)
			{
				sendTextOperationMessage();
			}
			// Reopens the receive signal only if no timer batch is pending either.
			isImeComposing = false;
			TrySetCanProcessReceiveSignal();
		}

		private void OnSelectionChanged(object sender, RoutedEventArgs e)
		{
			logger.DebugFormat("OTTextBox OnSelectionChanged");
			// A selection change not caused by an edit, such as moving the caret, flushes the
			// pending changes.
			if (!isTextChanged)
			{
				// 文字入力毎の送信影響を最小にするため
				sendTextOperationMessage();
			}
			isTextChanged = false;
		}

		private void TrySetCanProcessReceiveSignal()
		{
			if (!isInputtingChunkWithTimeout && !isImeComposing)
			{
				otManager.canProcessReceiveSignal.Set();
			}
		}

		#region fields
		private OTManager<T> otManager;
		private bool isConnectedToMC;
		private INetworkConnection<T> connection;
		private bool applying;
		private bool isImeComposing;
		/// <summary>
		/// Local changes not yet sent, in recording order; OnReceived lets remote work through only
		/// when it is empty.
		/// </summary>
		private List<TextChangeInfo<T>> textChangeInfoList;
		private string previousText;
		private char? previousSeparator;
		private DispatcherTimer sendTimer;
		private bool isDeleting;
		private bool isTextChanged;
		private bool isPlainKeyDown;
		private int lastSelectionLength;
		/// <summary>
		/// True while a timer batch is pending; together with isImeComposing it keeps the receive
		/// signal closed.
		/// </summary>
		private bool isInputtingChunkWithTimeout;
		#endregion
	}

	/// <summary>
	/// One recorded edit: offset, removed and added lengths and the added text without '\r';
	/// properties are settable so recording can trim an undone insertion.
	/// </summary>
	public class TextChangeInfo<T>
	{

		public int Offset { get; set; }

		public int RemovedLength { get; set; }

		public int AddedLength { get; set; }

		public string AddedString { get; set; }

		public TextChangeInfo(int offset, int removedLength, int addedLength, string addedString = null)
		{
			Offset = offset;
			RemovedLength = removedLength;
			AddedLength = addedLength;
			AddedString = addedString ?? string.Empty;
		}

		/// <summary>
		/// 取得したTextChangeInfoをオブジェクトに入れ替え。
		/// TextChange.OffsetとTextChange.AddedLengthを用いてTextBoxから取得したテキストを利用する。
		/// </summary>
		public TextChangeInfo(OTTextBox<T> textBox, TextChange textChange, bool ignoreRemovedLength = false)
		{
			// Building a record with added text strips '\r' from the box and moves the caret as a
			// side effect; ignoreRemovedLength records only the addition.
			Offset = textChange.Offset;
			RemovedLength = ignoreRemovedLength ? 0 : textChange.RemovedLength;
			if (textChange.AddedLength > 0)
			{
				int addedLength;
				var convertedAddedString = textBox.RemoveCarriageReturnFromAddedString(textChange, out addedLength);
				AddedString = convertedAddedString;
				AddedLength = addedLength;
			}
			else
			{
				AddedString = string.Empty;
				AddedLength = textChange.AddedLength;
			}
		}

	}
}
