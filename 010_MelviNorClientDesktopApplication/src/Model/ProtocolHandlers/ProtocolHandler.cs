/*
 * Routes launch arguments between application instances over a named pipe and turns them into
 * events on the WPF dispatcher. A duplicate instance only parses its arguments and forwards them
 * through the pipe client. The primary instance runs the pipe server, receives forwarded arguments
 * through customreceiver_myasyncdelegate and queues them along with its own through addToQueue.
 * Each addition raises Added, which runs ComputeQueue: the queue is drained into the shared
 * MergedArguments slot, and the saved arguments go to the event matching their action. Handlable
 * events report whether the arguments were consumed; until they are, the arguments stay saved and
 * are offered again on the next ComputeQueue.
 */
using log4net;
using NamedPipeClient;
using NamedPipeServer;
using NamedPipes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers
{
    class ProtocolHandler
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so every ProtocolHandler shares the one pending argument set that ComputeQueue
        /// and ConsumeMeetingKeyArgument read and clear.
        /// </summary>
        private static readonly MergedArguments currentArgument = new MergedArguments();


        private const string USERTYPE_GUEST = "guest";

        /// <summary>
        /// A primary instance that found the server already online has neither toclient nor
        /// toserver and counts as not a client.
        /// </summary>
        private bool isClient { get { return toclient != null; } }

        private Server toserver;
        private NamedPipeClient.Client toclient;
        private const string CHANNEL_NAME = "melvinor";

        /// <summary>
        /// Filled by addToQueue and drained in order by ComputeQueue and ConsumeMeetingKeyArgument
        /// on the dispatcher thread.
        /// </summary>
        private Queue<ProgramArguments> queue = new Queue<ProgramArguments>();

        internal ProtocolHandler(MelviNorInstanceType instanceType)
        {
            if (instanceType == MelviNorInstanceType.Duplicate)
            {
                toclient = new NamedPipeClient.Client();
                toclient.Connect(this, CHANNEL_NAME);
            }
            else
            {
                // When another process already serves the channel, this instance neither connects
                // nor subscribes ComputeQueue to Added, so later addToQueue calls only enqueue and
                // nothing is processed through Added.
                if (NamedPipeExplorer.isServerOnline(CHANNEL_NAME))
                {
                    logger.InfoFormat("TOD Server Named Pipe already exist.");
                }
                else
                {
                    // From here on, each addToQueue call in this instance raises Added and so runs
                    // ComputeQueue(false).
                    this.Added += ComputeQueue;
                    toserver = new Server();
                    toserver.Connect(this, CHANNEL_NAME);
                }

            }
        }

        /// <summary>
        /// Parses args once and returns their parse errors through error in every branch. A
        /// duplicate instance forwards valid args and returns no firstLaunchArguments. The primary
        /// instance chooses between startup handling and queueing: start, guestjoinmeeting, or
        /// joinmeeting with a meeting key and user type "Guest" in any case return without
        /// queueing; joinmeeting with a key and another user type is both queued and returned;
        /// everything else is queued and returns null.
        /// </summary>
        internal void StackArguments(string[] args, out List<ArgumentError> error, out ProgramArguments firstLaunchArguments)
        {
            ProgramArguments toprocess = new ProgramArguments(args);
            error = toprocess.Errors;
            if (isClient)
            {
                firstLaunchArguments = null;
                // Arguments with parse errors are not sent; only the caller sees them, through
                // error.
                if (!toprocess.HasError)
                {
                    // The string is the same as the name of the private method
                    // customreceiver_myasyncdelegate below; args travel as the single element of
                    // the message list.
                    string handlername = "customreceiver_myasyncdelegate";
                    toclient.SendMessageAsync(new List<object>() { args }, handlername);
                }
            }
            else
            {

                // ToLower runs only after the null-or-empty check, so a missing user type cannot
                // throw here.
                if (toprocess.Action.IsFirstLaunchArgs
                    || (toprocess.Action.Action == ActionParam.ActionType.JoinMeeting
                         && !String.IsNullOrEmpty(toprocess.MeetingKey)
                         && !String.IsNullOrEmpty(toprocess.UserType)
                         && toprocess.UserType.ToLower() == USERTYPE_GUEST))
                {
                    // Returned even when toprocess has errors; the caller gets those through
                    // error.
                    firstLaunchArguments = toprocess;
                    return;
                }
                else if (toprocess.Action.Action == ActionParam.ActionType.JoinMeeting && !String.IsNullOrEmpty(toprocess.MeetingKey))
                {
                    addToQueue(toprocess);
                    firstLaunchArguments = toprocess;

                }
                else
                {
                    // Also taken by arguments with parse errors, which addToQueue then drops.
                    addToQueue(toprocess);
                    firstLaunchArguments = null;
                }

            }
        }


        /// <summary>
        /// Handler for Added; a normal addition never counts as a timeout.
        /// </summary>
        private void ComputeQueue(object sender, EventArgs e)
        {
            ComputeQueue(false);
        }

        /// <summary>
        /// Runs asynchronously on the WPF dispatcher, so calls from the pipe or timer threads only
        /// schedule the work. Bulk arguments are held back until the merge timer calls this with
        /// timeoutTriggered true, while other arguments are dispatched at once. If an event handler
        /// returns false or throws, or the action has no case, the saved arguments stay in place
        /// and are offered again on the next call.
        /// </summary>
        internal void ComputeQueue(bool timeoutTriggered)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Lets the merge timer call ComputeQueue(true) on this handler later.
                currentArgument.SetHandler(this);
                while (queue.Any())
                {
                    ProgramArguments toprocess = queue.Dequeue();
                    currentArgument.Add(toprocess);
                }
                // Set after the drain, because MergedArguments.Add resets the flag whenever it
                // stores new arguments.
                if (timeoutTriggered)
                {
                    currentArgument.SetTimedOut();
                }

                // Example: two bulk uploadfiles launches two seconds apart are merged into one
                // saved set and skipped here; seven seconds after the last one the timer calls
                // ComputeQueue(true), the condition holds, and UploadFilesFromArgs is raised once
                // with the merged files.
                if (currentArgument.SavedArgsToMerge != null && (!currentArgument.SavedArgsToMerge.IsBulk || currentArgument.HasTimedOut))
                {
                    var toprocess = currentArgument.SavedArgsToMerge;

                    try
                    {
                        // Start and GuestJoinMeeting events return no result and always count as
                        // consumed; every other case uses the handler's answer.
                        bool consumed = false;
                        switch (toprocess.Action.Action)
                        {
                            case ActionParam.ActionType.Start:
                                OnStartFromArgs(toprocess);
                                consumed = true;
                                break;
                            case ActionParam.ActionType.NewMeeting:
                                consumed = OnCreateNewMeetingFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.EditMeeting:
                                consumed = OnEditMeetingFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.JoinMeeting:
                                consumed = OnJoinMeetingFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.UploadFiles:
                                consumed = OnUploadFilesFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.ViewMeetingNotes:
                                consumed = OnViewNotesFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.GuestJoinMeeting:
                                OnGuestJoinMeetingFromArgs(toprocess);
                                consumed = true;
                                break;
                            case ActionParam.ActionType.JoinMeetingRoom:
                                consumed = OnJoinMeetingRoomFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.ViewMeetingRoomNotes:
                                logger.Info("protocol handler: ComputeQueue to call OnViewMeetingRoomNotesFromArgs");
                                consumed = OnViewMeetingRoomNotesFromArgs(toprocess);
                                break;
                            case ActionParam.ActionType.EditRoom:
                                consumed = OnEditRoomFromArgs(toprocess);
                                break;
                            default:
                                // Caught below and logged like any handler failure, leaving the
                                // saved arguments unconsumed.
                                throw new NotSupportedException();
                        }

                        // SetConsumed also clears the timeout flag, so the next bulk arguments
                        // start a new group.
                        if (consumed)
                            currentArgument.SetConsumed();
                    }
                    catch (Exception ex)
                    {
                        ProtocolHandler.logger.Error((object)ex);
                    }

                }
            }));
        }

        /// <summary>
        /// For handlable events, the bool from RaiseHandlableEvent is the consumed flag
        /// ComputeQueue uses to decide whether to clear the saved arguments.
        /// </summary>
        public event EventHandler<Handlable<ProgramArguments>> CreateNewMeetingFromArgs;
        protected virtual bool OnCreateNewMeetingFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.CreateNewMeetingFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<ProgramArguments> StartFromArgs;
        protected virtual void OnStartFromArgs(ProgramArguments formattedArguments)
        {
            EventHandlerHelper.RaiseEvent(this.StartFromArgs, this, () => formattedArguments);
        }

        /// <summary>
        /// Raised by addToQueue before each accepted argument set is enqueued, even when bulk
        /// merging later holds back its processing.
        /// </summary>
        public event EventHandler ShowMainWindowFromArgs;
        protected virtual void OnShowMainFromArgs()
        {
            EventHandlerHelper.RaiseEvent(this.ShowMainWindowFromArgs, this);
        }

        public event EventHandler<Handlable<ProgramArguments>> EditMeetingFromArgs;
        protected virtual bool OnEditMeetingFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.EditMeetingFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> JoinMeetingFromArgs;
        protected virtual bool OnJoinMeetingFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.JoinMeetingFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> UploadFilesFromArgs;
        protected virtual bool OnUploadFilesFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.UploadFilesFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> ViewNotesFromArgs;
        protected virtual bool OnViewNotesFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.ViewNotesFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<ProgramArguments> GuestJoinMeetingFromArgs;
        protected virtual void OnGuestJoinMeetingFromArgs(ProgramArguments formattedArguments)
        {
            EventHandlerHelper.RaiseEvent(this.GuestJoinMeetingFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> JoinMeetingRoomFromArgs;
        protected virtual bool OnJoinMeetingRoomFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.JoinMeetingRoomFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> ViewMeetingRoomNotesFromArgs;
        protected virtual bool OnViewMeetingRoomNotesFromArgs(ProgramArguments formattedArguments)
        {
            logger.Info("protocol handler: OnViewMeetingRoomNotesFromArgs");
            return EventHandlerHelper.RaiseHandlableEvent(this.ViewMeetingRoomNotesFromArgs, this, () => formattedArguments);
        }

        public event EventHandler<Handlable<ProgramArguments>> EditRoomFromArgs;
        protected virtual bool OnEditRoomFromArgs(ProgramArguments formattedArguments)
        {
            return EventHandlerHelper.RaiseHandlableEvent(this.EditRoomFromArgs, this, () => formattedArguments);
        }

        /// <summary>
        /// In the primary server instance ComputeQueue is subscribed here, so each enqueue at once
        /// schedules queue processing.
        /// </summary>
        public event EventHandler Added;

        protected virtual void OnAdded()
        {
            if (Added != null)
            {
                Added(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The queue lock covers the error check, both events and the enqueue, so Added handlers
        /// run while it is held. The input is returned unchanged in every case.
        /// </summary>
        ProgramArguments addToQueue(ProgramArguments programArguments)
        {
            lock (queue)
            {
                // Arguments with parse errors are dropped silently: no window is shown and nothing
                // is queued.
                if (programArguments.HasError)
                    return programArguments;

                OnShowMainFromArgs();
                queue.Enqueue(programArguments);
                OnAdded();

                return programArguments;
            }
        }


        /// <summary>
        /// Receives args forwarded by a duplicate instance, parses them again and queues them on
        /// the dispatcher thread, where addToQueue drops any with parse errors.
        /// </summary>
        private void customreceiver_myasyncdelegate(string[] args)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                addToQueue(new ProgramArguments(args));
            }));
        }


        /// <summary>
        /// Builds meeting arguments from separate title, description, start, end and merge values
        /// instead of a string array, then queues them on the dispatcher thread like forwarded
        /// args.
        /// </summary>
        void customreceiver_myasyncdelegatewrapped(string meetingTitle, string meetingDescription, DateTime Start, DateTime End, bool Merge)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                var toprocess = new ProgramArguments(Start, End, meetingTitle, meetingDescription, Merge);
                addToQueue(toprocess);
            }));
        }

        /// <summary>
        /// Drains the queue into the shared slot as ComputeQueue does. If the saved arguments are
        /// then a JoinMeeting with a meeting key, they are cleared without raising
        /// JoinMeetingFromArgs, so a copy that StackArguments both queued and returned as
        /// firstLaunchArguments is not also passed to that event. Any other saved arguments are
        /// left for ComputeQueue.
        /// </summary>
        internal void ConsumeMeetingKeyArgument()
        {
            if(currentArgument == null)
                return;
       
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                currentArgument.SetHandler(this);
                while (queue.Any())
                {
                    ProgramArguments toprocess = queue.Dequeue();
                    currentArgument.Add(toprocess);
                }

                if (currentArgument.SavedArgsToMerge != null)
                {
                    var toprocess = currentArgument.SavedArgsToMerge;

                    try
                    {
                        if (toprocess.Action.Action == ActionParam.ActionType.JoinMeeting
                                && !String.IsNullOrEmpty(toprocess.MeetingKey))
                        {
                            currentArgument.SetConsumed();
                        }
                    }
                    catch (Exception ex)
                    {
                        ProtocolHandler.logger.Error((object)ex);
                    }

                }
            }));
        }
    }
}
