/*
 * Backs a form where guests are entered as rows. LoadViewModel replaces the list with one blank
 * Guest and shows the panel. AddMoreGuestCommand appends blank rows up to a fixed cap. DoneCommand
 * hands the list on to whoever listens on AddGuestDone. CancelCommand and HideViewModel only clear
 * IsVisible and call the base Close, so no event is raised on that path.
 */
using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using MelviNor.Utilities.Linq;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AddGuestViewModel : SubViewModel
    {
        /// <summary>
        /// Cap on the number of rows. AddMoreGuestCommand adds nothing once the list already holds
        /// this many.
        /// </summary>
        private const int MAX_GUEST_USER_TO_ADD = 100;

        public event EventHandler AddGuestDone;

        private ObservableCollectionNontStaticExtension<Guest> guestList;
        public ObservableCollectionNontStaticExtension<Guest> GuestList
        {
            get => guestList;
            set
            {
                guestList = value;
                // Raised on every assignment, even with the same instance, so a fresh list from
                // LoadViewModel always reaches the view.
                OnPropertyChanged("GuestList");
            }
        }

        public int GuestListCount => GuestList.Count;

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            private set
            {
                // Returns early on an unchanged value, so listeners are notified only on a real
                // change.
                if (isVisible == value)
                {
                    return;
                }
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }


        public void LoadViewModel()
        {
            // A new collection on each load drops rows left from an earlier session. The single
            // blank Guest gives the user a first row to fill in.
            GuestList = new ObservableCollectionNontStaticExtension<Guest>();
            GuestList.Add(new Guest(string.Empty,string.Empty));
            
            IsVisible = true;
        }

        public void HideViewModel()
        {
            IsVisible = false;

            Close();
        }

        private ICommand addMoreGuestCommand;
        public ICommand AddMoreGuestCommand
        {
            get
            {
                return addMoreGuestCommand ?? (addMoreGuestCommand = new RelayCommand(async p =>
                {
                    // With 99 rows the command adds the 100th. With 100 rows it shows the limit
                    // message, formatted with 100, and adds nothing.
                    if (GuestList.Count >= MAX_GUEST_USER_TO_ADD)
                    {
                        await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuestToGroupLimitExceeded,MAX_GUEST_USER_TO_ADD), MessageDialogStyle.Affirmative);

                        return;
                    }

                    GuestList.Add(new Guest(string.Empty,string.Empty));
                }
                ));
            }
        }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(
                      p =>
                      {
                          IsVisible = false;
                          Close();
                      });
                }
                return cancelCommand;
            }
        }
        private ICommand doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                if (doneCommand == null)
                {
                    doneCommand = new RelayCommand(
                        p =>
                        {
                            // Only raises the event. This command itself neither hides nor closes
                            // the panel, unlike CancelCommand.
                            EventHandlerHelper.RaiseEvent(AddGuestDone, this);
                        });
                }
                return doneCommand;
            }
        }
    }
}
