/*
 * Renders activity log entries as a FlowDocument inside a RichTextBox, grouped by day and by
 * meeting, and loads them page by page through two delegates that the owner assigns.
 * StartGetActivityLogs picks a date range, asks GetActivityLogCount for the total, resets the
 * document and fetches the first page. Each later page is fetched when the user clicks the "show
 * next" hyperlink placed after the inserted content. The shared dateTimeTag and the ActivityLogs
 * list carry the paging position and the entries already shown across these calls. Paragraph.Tag
 * doubles as a marker: a bool flags rulers and spacers that a following page may remove, and a
 * string holds a day header's text so the same header is not inserted twice.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// Copy puts the selected plain text on the clipboard, paste is refused, and hyperlinks and
    /// embedded controls inside the document stay interactive.
    /// </summary>
    public class ActivityRichText : RichTextBox
    {
        /// <summary>
        /// Paging state of the current range; StartGetActivityLogs replaces it, and it is restored
        /// from the clicked link's Tag when a further page loads.
        /// </summary>
        private ActivityRichText.DateTimeTag dateTimeTag;

        private const double THUMBNAIL_WIDTH = 35;
        private const double THUMBNAIL_HEIGHT = 35;

        /// <summary>
        /// Fixed document width; when the control is narrower than this, a horizontal scroll bar is
        /// shown. Example: at an ActualWidth of 600 with logs loaded, the bar becomes visible.
        /// </summary>
        private const double DOCUMENT_PAGE_WIDTH = 635;

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Page fetcher, called as (start, end, page number, page size); it must be assigned before
        /// StartGetActivityLogs, because invoking a null delegate throws a NullReferenceException.
        /// </summary>
        internal Func<DateTime?, DateTime?, int, int, Task<IEnumerable<ActivityLog>>> GetActivityLogs;
        /// <summary>
        /// Returns how many entries fall between start and end; its result sets the number of
        /// pages.
        /// </summary>
        internal Func<DateTime?, DateTime?, Task<int>> GetActivityLogCount;

        /// <summary>
        /// Every entry inserted so far, with each later batch placed at index 0; used to skip
        /// entries whose Id is already shown.
        /// </summary>
        private List<ActivityLog> ActivityLogs = new List<ActivityLog>();

        private const int PAGE_SIZE = 100;

        private static Color NameColor = new Color() { A = 255, R = 3, G = 117, B = 178 };
        private static Color EmailColor = Colors.Gray;
        private static Color TimeColor = Colors.Gray;
        private static Brush lightGrayBrush = new SolidColorBrush(Colors.LightGray);

        /// <summary>
        /// Raised with true when a fetch begins, and with false about half a second after it ends.
        /// </summary>
        public event EventHandler<bool> IsRetrievingItems;

        public ActivityRichText()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;           
            Document.PageWidth = DOCUMENT_PAGE_WIDTH;

            // Routes Copy to OnCopy and Paste to handlers that report it unavailable and mark it
            // handled.
            CommandManager.RegisterClassCommandBinding(typeof(ActivityRichText),
                new CommandBinding(ApplicationCommands.Copy, new ExecutedRoutedEventHandler(OnCopy), new CanExecuteRoutedEventHandler(OnCanExecuteCopy)));
            CommandManager.RegisterClassCommandBinding(typeof(ActivityRichText),
                new CommandBinding(ApplicationCommands.Paste, new ExecutedRoutedEventHandler(OnPaste), new CanExecuteRoutedEventHandler(OnCanExecutePaste)));

            // Without this, the "show next" hyperlink and the inline images would not respond to
            // the mouse.
            IsDocumentEnabled = true;

            this.SizeChanged += new SizeChangedEventHandler(ActivityRichText_SizeChanged);
            Unloaded += ActivityRichText_Unloaded;
        }

        /// <summary>
        /// Detaches the size handler; a new delegate for the same method and target compares equal,
        /// so the removal succeeds.
        /// </summary>
        private void ActivityRichText_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= new SizeChangedEventHandler(ActivityRichText_SizeChanged);
        }

        /// <summary>
        /// Only toggles the horizontal scroll bar, and only once at least one entry has been
        /// loaded; an empty list leaves the current visibility unchanged.
        /// </summary>
        private void ActivityRichText_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is RichTextBox richTextBox))
            {
                return;
            }

            if (ActivityLogs.Count == 0)
            {
                return;
            }

            if (richTextBox.ActualWidth < DOCUMENT_PAGE_WIDTH)
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                return;
            }

            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;

            return;
        }

        /// <summary>
        /// Paste is never available, and it is marked handled if it still arrives, so nothing can
        /// be pasted into the log.
        /// </summary>
        private static void OnCanExecutePaste(object target, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = false;
        }

        private static void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Copy is offered only when the control is enabled and some text is selected.
        /// </summary>
        private static void OnCanExecuteCopy(object target, CanExecuteRoutedEventArgs args)
        {
            var richTextBox = (ActivityRichText)target;
            args.CanExecute = richTextBox.IsEnabled && !richTextBox.Selection.IsEmpty;
        }
        private static void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            ((ActivityRichText)sender).CopyToClipboard();
            e.Handled = true;
        }

        /// <summary>
        /// Copies just Selection.Text, so images, tables and formatting are dropped.
        /// </summary>
        private void CopyToClipboard()
        {
            App.logger.Info("Activity Log copy data to Clipboard");
            ClipboardHelper.CopyTextToClipboard(Selection.Text);
        }

        /// <summary>
        /// Sets the date range, counts the entries, clears the document and the previous entries,
        /// then loads the first page. When the count is zero, the document shows only the no-logs
        /// message.
        /// </summary>
        public async Task StartGetActivityLogs(ActivityLogRange activityLogRange)
        {
            var today = DateTime.Today;
            switch (activityLogRange)
            {
                case ActivityLogRange.Last1Year:
                    // Each fixed range ends yesterday; for example, Last30Days on day D spans D-30
                    // to D-1.
                    dateTimeTag = new DateTimeTag(Strings.Last1Year, today.AddDays(-365), today.AddDays(-1));
                    break;
                case ActivityLogRange.Last30Days:
                    dateTimeTag = new DateTimeTag(Strings.Last30Days, today.AddDays(-30), today.AddDays(-1));
                    break;
                case ActivityLogRange.Last7Days:
                    dateTimeTag = new DateTimeTag(Strings.Last7Days, today.AddDays(-7), today.AddDays(-1));
                    break;
                case ActivityLogRange.YesterdayAndToday:
                default:
                    // Unknown values fall back to this range, which starts yesterday and leaves
                    // End null.
                    dateTimeTag = new DateTimeTag(Strings.YesterdayAndToday, today.AddDays(-1), null);
                    break;
            }

            // Paired with the false raised in the zero branch below or inside
            // GetActivityLogsAsync.
            RaiseIsRetrievingAuditEvents(true);

            int activityLogCount = await GetActivityLogCount(dateTimeTag.Start, dateTimeTag.End);

            if (activityLogCount == 0)
            {
                RaiseIsRetrievingAuditEvents(false);
                this.Document.Blocks.Clear();
                ActivityLogs.Clear();
                DisplayNoActivityLogs();
                return;
            }

            // The page count is the total rounded up: 250 entries give 2 + 1 = 3 pages, and 200
            // give exactly 2.
            if (activityLogCount % PAGE_SIZE == 0)
            {
                dateTimeTag.MaxPageNumber = activityLogCount / PAGE_SIZE;
            }
            else
            {
                dateTimeTag.MaxPageNumber = (activityLogCount / PAGE_SIZE) + 1;
            }

            // Paging runs downward from the highest page number. GetActivityLogsAsync decrements
            // after each non-empty fetch, so 3 pages are fetched as 3, 2, 1, and 0 means none
            // remain.
            dateTimeTag.CurrentPageNumber = dateTimeTag.MaxPageNumber;

            this.Document.Blocks.Clear();
            ActivityLogs.Clear();
            // Empty anchor paragraph; the first batch is inserted after it.
            Paragraph activityLogBlock = new Paragraph();
            this.Document.Blocks.Add(activityLogBlock);

            await GetActivityLogsAsync(activityLogBlock, null);   
        }

        /// <summary>
        /// Adds a paragraph holding the link that loads the next page. The link carries the tag
        /// object in its Tag, so the click handler resumes the same range and page.
        /// </summary>
        private Block AddShowNextActivityLogBlocks(Block currentBlock, DateTimeTag dateTimeTag)
        {
            var showNextParagraph = new Paragraph();
            showNextParagraph.LineHeight = 20;

            dateTimeTag.Text = Strings.ShowNext_Display;
            dateTimeTag.IsShowNextLink = true;

            // A NavigateUri is set so that a click raises RequestNavigate; the handler loads more
            // entries instead of navigating.
            Hyperlink showNextLink = new Hyperlink
            {
                IsEnabled = true,
                NavigateUri = new Uri("http://activity.example"),
                Tag = dateTimeTag,
            };
            showNextLink.Inlines.Add(dateTimeTag.Text);
            showNextLink.RequestNavigate += ShowNextRequestNavigate;

            showNextParagraph.Inlines.Add(showNextLink);

            // With a positive LineHeight, the link goes right after the current block; otherwise
            // it is appended to the end of the document. Either way the link paragraph is
            // returned, so later inserts follow it.
            if (currentBlock.LineHeight > 0)
            {
                currentBlock = InsertBlock(currentBlock, showNextParagraph);
            }
            else
            {
                Document.Blocks.Add(showNextParagraph);
                currentBlock = showNextParagraph;
            }

            return currentBlock;
        }

        /// <summary>
        /// The link's parent paragraph is the position from which the next page is loaded.
        /// </summary>
        private async void ShowNextRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            var link = sender as Hyperlink;
            var currentBlock = link.Parent as Paragraph;
            await GetActivityLogsAsync(currentBlock, link);
        }

        /// <summary>
        /// Fetches page CurrentPageNumber of dateTimeTag and inserts it after headerBlock. When a
        /// link is given, it is first disabled and unhooked so repeated clicks cannot load the same
        /// page twice; its paragraph is then removed, and insertion moves to the block before it.
        /// </summary>
        private async Task GetActivityLogsAsync(Block currentBlock, Hyperlink link)
        {
            Block headerBlock = currentBlock;
            if (link != null)
            {
                link.IsEnabled = false;
                link.RequestNavigate -= ShowNextRequestNavigate;
                dateTimeTag = link.Tag as DateTimeTag;
                // The block before the link paragraph; in the layout built by InsertActivityLogs,
                // this is the ruler after the last table.
                headerBlock = currentBlock.PreviousBlock;
                Document.Blocks.Remove(link.Parent as Block);
            }

            var activitiLogs = new List<ActivityLog>();

            RaiseIsRetrievingAuditEvents(true);
            IEnumerable<ActivityLog> tmpLogs = await GetActivityLogs(dateTimeTag.Start, dateTimeTag.End, dateTimeTag.CurrentPageNumber, PAGE_SIZE);
            RaiseIsRetrievingAuditEvents(false);
            // An empty page returns without touching the document or the page counter.
            if (tmpLogs.Count() == 0)
            {
                return;
            }

            // The counter is decremented only after a non-empty fetch, so the next link asks for
            // the following page; after page 1 it reaches 0 and no further link appears.
            dateTimeTag.CurrentPageNumber--;
            activitiLogs.AddRange(tmpLogs);

            // When the new page contains the last day already shown, the trailing separators of
            // the earlier page are removed so that the day reads as one run.
            bool continueGroup = false;
            if (dateTimeTag.DisplayedLastDate.HasValue)
            {
                var tmpDAte = dateTimeTag.DisplayedLastDate.Value.ToShortDateString();
                if (tmpDAte != null && activitiLogs.Any(a => a.Date.ToShortDateString() == tmpDAte))
                {
                    // A true flag marks the ruler that InsertActivityLogs made removable. That
                    // ruler is dropped, and insertion moves to the table before it.
                    if (headerBlock.Tag != null && (bool)headerBlock.Tag == true)
                    {
                        var tmp = headerBlock as Paragraph;
                        headerBlock = headerBlock.PreviousBlock;
                        Document.Blocks.Remove(tmp);

                        // Only the two final blocks are checked. Each one flagged true, such as
                        // the spacer after the last day, is removed, and continueGroup makes
                        // InsertActivityLogs start as if already inside a meeting.
                        foreach (var block in Document.Blocks.Reverse().Take(2).Where(a => a.Tag is bool).ToList())
                        {
                            var paragraph = block as Paragraph;
                            if (paragraph != null && paragraph.Tag != null && paragraph.Tag is bool && (bool)paragraph.Tag)
                            {
                                Document.Blocks.Remove(paragraph);
                                continueGroup = true;
                            }
                        }
                    }
                }
            }

            InsertActivityLogs(headerBlock, activitiLogs, dateTimeTag, continueGroup);            
        }

        /// <summary>
        /// Inserts day headers, one table per meeting group, and the separators after 'after'.
        /// 'after' advances with each insert, so blocks stay in order. tag must not be null: its
        /// CurrentPageNumber decides which separators are removable and whether a link is added.
        /// </summary>
        private void InsertActivityLogs(Block after, IEnumerable<ActivityLog> activityLogs, DateTimeTag tag = null, bool continueGroup = false)
        {
            // Drops entries whose Id is already shown, then sorts by time; at equal times a join
            // comes first, then a start, then everything else.
            var tmpActivityLogs = activityLogs
                .Where(a => !ActivityLogs.Any(al => al.Id == a.Id))
                .OrderBy(a => a.Date)
                .ThenBy(a => 
                {
                    switch (a.ActivityType)
                    {
                        case ActivityType.C003_JoinMeeting:
                            return 0;

                        case ActivityType.C100_StartMeeting:
                            return 1;

                        default:
                            return 2;
                    }
                })
                .ToList();

            ActivityLogs.InsertRange(0, tmpActivityLogs);
            var groups = new List<List<ActivityLog>>();
            List<ActivityLog> meetingGroup = null;
            // While this is true, further joins stay in the current group; an ending entry resets
            // it.
            bool isInMeeting = continueGroup;
            foreach (var activityLog in tmpActivityLogs)
            {
                // A null group means none is open yet, or the previous one was closed by a meeting
                // ending.
                if (meetingGroup == null)
                {
                    meetingGroup = new List<ActivityLog>();
                    groups.Add(meetingGroup);
                }

                // A change of day starts a new group, so no table spans two days. Example: entries
                // at 23:50 and at 00:10 the next day go into separate groups.
                var tmp = meetingGroup.FirstOrDefault();
                if (tmp != null && tmp.Date.FloorByDay() != activityLog.Date.FloorByDay())
                {
                    meetingGroup = new List<ActivityLog>();
                    groups.Add(meetingGroup);
                }

                // The first join after non-meeting entries starts a new group unless the current
                // one is still empty; joins made while in a meeting stay in the same group.
                if (activityLog.ActivityType == ActivityType.C003_JoinMeeting)
                {
                    if (!isInMeeting)
                    {
                        isInMeeting = true;
                        if (meetingGroup.Count > 0)
                        {
                            meetingGroup = new List<ActivityLog>();
                            groups.Add(meetingGroup);
                        }
                    }
                    meetingGroup.Add(activityLog);
                }
                else if (activityLog.ActivityType == ActivityType.C900_EndingofMeeting)
                {
                    // The ending entry closes its group, and the next entry opens a fresh one.
                    isInMeeting = false;
                    meetingGroup.Add(activityLog);
                    meetingGroup = null;
                }
                else
                {
                    meetingGroup.Add(activityLog);
                }
            }

            // Every group holds at least one entry and never spans days, so keying by the first
            // entry's day puts each group under its own day, in order of first appearance.
            var dateGroup = groups.GroupBy(ag => ag.FirstOrDefault().Date.FloorByDay());

            // The batch's last entry in display order; it decides whether the rulers after tables
            // are removable.
            var lastActiveTime = dateGroup.LastOrDefault()?.LastOrDefault()?.LastOrDefault();          

            foreach (var dg in dateGroup)
            {
                // The short date followed by the weekday name in the current culture; it also
                // serves as the paragraph Tag.
                var header = $"{dg.Key.ToShortDateString()} {dg.Key:dddd}";
                var headerParagraph = CreateTextParagraph(header, Colors.Black, true, null, false);
                headerParagraph.Tag = header;

                // A header with the same text already in the document, for example from the
                // previous page of the same day, is not inserted again.
                bool isSame = false;
                foreach (var rtbContent in this.Document.Blocks)
                {
                    var tmp = rtbContent as Paragraph;
                    if (tmp != null && tmp.Tag != null && tmp.Tag.ToString() == header.ToString())
                    {
                        isSame = true;
                    }
                }

                if (!isSame)
                {
                    after = InsertBlock(after, headerParagraph);
                    after = InsertBlock(after, CreateRulerParagraph(615, 2, Colors.LightGray, false));
                }

                foreach (var mg in dg)
                {
                    // Four fixed columns for thumbnail, name, activity and time: 35 + 200 + 300 +
                    // 75 = 610, within the 615-wide ruler.
                    var table = new Table();
                    table.Columns.Add(new TableColumn { Width = new GridLength(THUMBNAIL_WIDTH) });
                    table.Columns.Add(new TableColumn { Width = new GridLength(200) });
                    table.Columns.Add(new TableColumn { Width = new GridLength(300) });
                    table.Columns.Add(new TableColumn { Width = new GridLength(75) });

                    var group = new TableRowGroup();
                    group.ToolTip = dg.Key.ToShortDateString();
                    foreach (var activityLog in mg)
                    {
                        var row = new TableRow();
                        // Users get their picture and display name, and any other user is shown as
                        // a guest. Without a user, two empty cells of thumbnail height keep the
                        // columns aligned.
                        if (activityLog.User != null)
                        {
                            if (activityLog.User is User user)
                            {
                                AddTableCell(row, TextAlignment.Right, CreateImageParagraph(user.PictureUrl, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT));
                                AddTableCell(row, TextAlignment.Left, CreateTextParagraph(user.DisplayName, NameColor, false));
                            }
                            else
                            {
                                var guest = activityLog.User as Guest;
                                AddTableCell(row, TextAlignment.Right, CreateImageParagraph("pack://application:,,/Resources/Guest.png", THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT));
                                // The email appears in angle brackets, or as an empty line when
                                // missing.
                                var guestEmail = string.IsNullOrEmpty(guest.Email) ? string.Empty : $"<{guest.Email}>";
                                AddTableCell(row, TextAlignment.Left, CreateTextParagraph(guest.Name, NameColor, false), CreateTextParagraph(guestEmail, EmailColor, false));
                            }
                        }
                        else
                        {
                            AddTableCell(row, TextAlignment.Right, new Paragraph { LineHeight = THUMBNAIL_HEIGHT });
                            AddTableCell(row, TextAlignment.Right, new Paragraph { LineHeight = THUMBNAIL_HEIGHT });
                        }

                        AddTableCell(row, TextAlignment.Left, CreateTextParagraph(GetActivityName(activityLog.ActivityType), Colors.Black));
                        AddTableCell(row, TextAlignment.Right, CreateTextParagraph(activityLog.Date.ToShortTimeString(), Colors.Gray));

                        group.Rows.Add(row);
                    }
                    table.RowGroups.Add(group);

                    after = InsertBlock(after, table);
                    // The ruler is removable only while more pages remain and the batch's last
                    // entry is not a meeting ending, so a following page of the same day can join
                    // on without a separator.
                    after = InsertBlock(after, CreateRulerParagraph(615, 2, Colors.LightGray, tag.CurrentPageNumber == 0 ? false : (lastActiveTime.ActivityType == ActivityType.C900_EndingofMeeting ? false : true)));
                }

                // The link follows the last day of the batch, and only when pages remain.
                // DisplayedLastDate records that day so the next page can tell whether it
                // continues it.
                if (dg.Key == dateGroup.LastOrDefault().Key && tag.CurrentPageNumber != 0)
                {
                    tag.DisplayedLastDate = dg.Key;
                    after = AddShowNextActivityLogBlocks(after, tag);
                }

                // Spacer after each day; it is flagged removable while pages remain.
                after = InsertBlock(after, CreateTextParagraph(string.Empty, Colors.Black, true, null, tag.CurrentPageNumber == 0 ? false : true));
            }
        }

        /// <summary>
        /// Returns the inserted block so callers can chain inserts in order.
        /// </summary>
        private Block InsertBlock(Block currentBlock, Block newBlock)
        {            
            Document.Blocks.InsertAfter(currentBlock, newBlock);
            currentBlock = newBlock;
            return currentBlock;
        }

        /// <summary>
        /// Shown alone, after the document is cleared, when the count is zero.
        /// </summary>
        private void DisplayNoActivityLogs()
        {
            var activityLogParagraph = new Paragraph();
            activityLogParagraph.LineHeight = 20;

            var run = new Run();
            run.Text = Strings.ActivityLog_NoLogs;
            run.BaselineAlignment = BaselineAlignment.Center;
            run.Foreground = new SolidColorBrush(Colors.Black);

            activityLogParagraph.Inlines.Add(new Bold(run));
            this.Document.Blocks.Add(activityLogParagraph);
        }

       /// <summary>
       /// true is raised at once and false after a 500 ms delay. Because the method is async void,
       /// callers do not wait for the delay, so the false event can fire after they have moved on.
       /// </summary>
       private async void RaiseIsRetrievingAuditEvents(bool isRetrieving)
        {
            if(!isRetrieving)
            {
                await Task.Delay(500);
            }
            EventHandlerHelper.RaiseEvent<bool>(IsRetrievingItems, this, isRetrieving);
        }

        /// <summary>
        /// A horizontal line inside a paragraph 1 unit high; its Tag stores whether a later page
        /// may remove it.
        /// </summary>
        private static Paragraph CreateRulerParagraph(double width, double thickness, Color color, bool rulerCanBeRemoved = false)
        {
            var separatorParagraph = new Paragraph() { LineHeight = 1 };
            var separatorLine = new System.Windows.Shapes.Line()
            {
                X1 = 0,
                Y1 = 0,
                X2 = width,
                Y2 = 0,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = thickness
            };
            var separatorContainer = new InlineUIContainer(separatorLine);
            separatorParagraph.Inlines.Add(separatorContainer);
            separatorParagraph.Tag = rulerCanBeRemoved;
            return separatorParagraph;
        }

        /// <summary>
        /// The thumbnail is clipped to a circle by an ellipse opacity mask over a light gray
        /// background, and UniformToFill crops the image to fill it.
        /// </summary>
        private static Paragraph CreateImageParagraph(string url, double width, double height)
        {
            var imageParagraph = new Paragraph() { LineHeight = 1 };

            var imageGrid = new Grid() { Background = lightGrayBrush };
            var userPicture = new Image();
            userPicture.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute));
            userPicture.Width = width;
            userPicture.Height = height;
            userPicture.Stretch = System.Windows.Media.Stretch.UniformToFill;
            imageGrid.Children.Add(userPicture);

            imageGrid.OpacityMask = new VisualBrush(new System.Windows.Shapes.Ellipse()
            {
                Width = width,
                Height = height,
                Fill = lightGrayBrush
            });

            InlineUIContainer imageContainer = new InlineUIContainer(imageGrid);
            imageParagraph.Inlines.Add(imageContainer);
            return imageParagraph;
        }

        /// <summary>
        /// Tag stores isSpaceCanBeRemoved, which callers overwrite for day headers. A tooltip is
        /// set only when it is non-empty.
        /// </summary>
        private static Paragraph CreateTextParagraph(string text, Color color, bool isBold = false, string tooltip = null, bool isSpaceCanBeRemoved = false)
        {
            var textParagraph = new Paragraph();
            textParagraph.LineHeight = 20;

            var textblock = new Run();
            textblock.Text = text;
            if (!string.IsNullOrEmpty(tooltip))
            {
                textblock.ToolTip = tooltip;
            }

            textblock.BaselineAlignment = BaselineAlignment.Center;
            textblock.Foreground = new SolidColorBrush(color);

            if (isBold)
            {
                textParagraph.Inlines.Add(new Bold(textblock));
            }
            else
            {
                textParagraph.Inlines.Add(textblock);
            }
            textParagraph.Tag = isSpaceCanBeRemoved;
            return textParagraph;
        }

        /// <summary>
        /// Each paragraph becomes a block of a new cell appended to the row; a null array gives an
        /// empty cell.
        /// </summary>
        private static void AddTableCell(TableRow row, TextAlignment alignment, params Paragraph[] paragraphs)
        {
            var cell = new TableCell();
            cell.TextAlignment = alignment;

            if (paragraphs != null)
            {
                foreach (var paragraph in paragraphs)
                {
                    cell.Blocks.Add(paragraph);
                }
            }

            row.Cells.Add(cell);
        }

        /// <summary>
        /// Paging state for one range; the same instance travels between pages through the link's
        /// Tag.
        /// </summary>
        private class DateTimeTag
        {
            public DateTime? Start { get; set; }
            public DateTime? End { get; set; }
            public string Text { get; set; }
            public bool DefaultLoad { get; set; }
            public int MaxPageNumber { get; set; }
            /// <summary>
            /// The next page to fetch; 0 means all pages have been loaded.
            /// </summary>
            public int CurrentPageNumber { get; set; }
            public bool IsShowNextLink { get; set; }
            /// <summary>
            /// The day of the last group inserted while more pages remained.
            /// </summary>
            public DateTime? DisplayedLastDate { get; set; }

            public DateTimeTag(string text, DateTime? start, DateTime? end)
            {
                Text = text;
                Start = start;
                End = end;
                CurrentPageNumber = 0;                
            }
        }

        /// <summary>
        /// Looks up the text stored under the enum name in ActivityLogResources for the current
        /// culture, and falls back to the enum name when the lookup is empty or throws.
        /// </summary>
        private static string GetActivityName(ActivityType eventType)
        {
            try
            {
                string result = ActivityLogResources.ResourceManager.GetString(eventType.ToString(), CultureInfo.CurrentCulture);

                if (String.IsNullOrEmpty(result))
                {
                    return eventType.ToString();
                }
                else
                {
                    return result;
                }
            }
            catch (Exception)
            {
                return eventType.ToString();
            }
        }
    }
}
