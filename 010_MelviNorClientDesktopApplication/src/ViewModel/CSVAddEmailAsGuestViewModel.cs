/*
 * Shows a list of guest emails with check boxes and keeps the set the user may add within two
 * limits: a guest count and an optional cap on concurrent connections. DisplayEmailList loads the
 * entries, pre-checks valid emails while both limits allow, then shows the view. Each check change
 * passes through emailItem_PropertyChanged, which rebuilds EmailToAddAsGuest and reverts a check
 * that breaks a limit. OK keeps that list for the caller, while Cancel empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class CSVAddEmailAsGuestViewModel : SubViewModel
    {
        private Repository Repository { get; set; }
        /// <summary>
        /// Limit values stored by DisplayEmailList and read again by the check handler, so they
        /// must be set before any item changes.
        /// </summary>
        private int MaxGuestCount;
        private int CurrentGuestParticipantCount;
        private int CurrentParticipantCount;
        private ICommand okCommand;
        private ICommand cancelCommand;

        /// <summary>
        /// Checked emails in list order, replaced with a new list on every check change; still
        /// filled after OK, emptied by Cancel.
        /// </summary>
        public List<string> EmailToAddAsGuest { get; set; }

        private ObservableCollection<CSVEmailListItem> emailList;
        public ObservableCollection<CSVEmailListItem> EmailList
        {
            get => emailList;
            set
            {
                emailList = value;
                OnPropertyChanged(nameof(EmailList));
            }
        }

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                if (isVisible == value)
                {
                    return;
                }
                isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
                // Runs on the UI dispatcher so WPF re-evaluates OkCommand's enabled state as soon
                // as the view opens or closes.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (okCommand == null)
                    okCommand = new RelayCommand(
                        p =>
                        {
                            IsVisible = false;
                            Close();
                        },
                        p =>
                        {
                            // OK stays disabled until at least one entry is checked.
                            if (!EmailList.Any(e => e.IsChecked))
                                return false;
                            return true;
                        });
                return okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                    cancelCommand = new RelayCommand(
                        p =>
                        {
                            IsVisible = false;
                            EmailList.Clear();
                            EmailToAddAsGuest.Clear();
                            Close();
                        });
                return cancelCommand;
            }
        }

        /// <summary>
        /// -1 means no connection cap. In DisplayEmailList, zero or another negative value
        /// pre-checks nothing, while the handler enforces the cap only when it is above zero.
        /// </summary>
        int MaximumConcurrentConnection = -1;
        public CSVAddEmailAsGuestViewModel(Repository repo)
        {
            Repository = repo;
            EmailList = new ObservableCollection<CSVEmailListItem>();
            EmailToAddAsGuest = new List<string>();
        }

        public void DisplayEmailList(int currentGuestNum, int maxGuest, IEnumerable<Guest> emailListNoInfo, int maxConcurrentConnection, int currentParticipantNum)
        {
            MaxGuestCount = maxGuest;
            CurrentGuestParticipantCount = currentGuestNum;
            MaximumConcurrentConnection = maxConcurrentConnection;
            CurrentParticipantCount = currentParticipantNum;

            EmailList.Clear();
            EmailToAddAsGuest.Clear();

            bool exceedGuestLimit = false;
            // Invalid addresses are listed but never pre-checked; once one valid address fails a
            // limit, exceedGuestLimit stops pre-checking for all the rest.
            foreach (var guest in emailListNoInfo)
            {
                var eachEmail = new CSVEmailListItem()
                {
                    Email = guest.Email,
                    IsEmail = RegexValidation.IsValidEmailNoASCII(guest.Email)
                };

                eachEmail.PropertyChanged += emailItem_PropertyChanged;

                EmailList.Add(eachEmail);
                if (eachEmail.IsEmail && !exceedGuestLimit)
                {
                    var currentGuestToAdd = EmailList.Count(email => email.IsChecked);
                    var currentGuestParticipant = CurrentGuestParticipantCount;
                    // The strict < leaves room for this item: with MaxGuestCount 5 and 3 current
                    // guests, the first two valid emails are checked (0+3, 1+3) and the third
                    // fails at 2+3.
                    var withinGuestLimit = (currentGuestToAdd + currentGuestParticipant) < MaxGuestCount;
                    // The +1 counts this item: with a cap of 10 and 8 participants the totals are
                    // 9, then 10, both allowed, and the third gives 11.
                    var futureTotalConnection = currentGuestToAdd + CurrentParticipantCount + 1;

                    if (withinGuestLimit && 
                        (MaximumConcurrentConnection == -1 || (MaximumConcurrentConnection > 0 && futureTotalConnection <= MaximumConcurrentConnection)))
                    {
                        // Setting IsChecked fires emailItem_PropertyChanged, which is what fills
                        // EmailToAddAsGuest during loading.
                        eachEmail.IsChecked = true;
                    }
                    else
                    {
                        exceedGuestLimit = true;
                    }
                }
            }

            IsVisible = true;
        }

        /// <summary>
        /// Checks the connection cap first, then the guest cap, against the rebuilt list; a guest
        /// total equal to MaxGuestCount is allowed, matching the pre-check rule.
        /// </summary>
        private async void emailItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as CSVEmailListItem;
            if (item == null) return;

            if (e.PropertyName == nameof(CSVEmailListItem.IsChecked))
            {
                EmailToAddAsGuest = EmailList.Where(a => a.IsChecked).Select(c => c.Email).ToList();

                if(MaximumConcurrentConnection > 0 && EmailToAddAsGuest.Count + CurrentParticipantCount > MaximumConcurrentConnection)
                {
                    // Unchecking raises this handler again, which rebuilds EmailToAddAsGuest
                    // without the item before the message shows.
                    item.IsChecked = false; //undo the check
                    await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuest_ParticipantLimitError, MaximumConcurrentConnection.ToString()));
                }
                else if (EmailToAddAsGuest.Count + CurrentGuestParticipantCount > MaxGuestCount)
                {
                    item.IsChecked = false; //undo the check
                    await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuestUserLimitGeneralError, MaxGuestCount.ToString()));
                }
            }
        }
    }

    public class CSVEmailListItem : ModelBase
    {
        public string Email { get; set; }

        public bool IsEmail { get; set; }

        private bool isChecked;
        /// <summary>
        /// Raises PropertyChanged on every set, even with an unchanged value, so each assignment
        /// re-runs the handler.
        /// </summary>
        public bool IsChecked { get => isChecked; set { isChecked = value; OnPropertyChanged(nameof(IsChecked)); } }
    }
}
