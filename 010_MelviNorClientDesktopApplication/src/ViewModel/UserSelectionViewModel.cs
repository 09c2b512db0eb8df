/*
 * Wraps a user for a selection list. The Select command toggles IsSelected, which reports its new
 * value through SelectionChanged. Guest rows can be edited in place: one command enters edit mode,
 * one copies the saved details back over the temporary fields and leaves edit mode, and one raises
 * UpdateGuestDetailDone. Each command is created on first access and reused afterwards.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel {
    using System;
    using System.Windows.Input;
    using MelviNor.Client.Desktop.Application.Model.Data;
    using MelviNor.Client.UIFramework;
    using MelviNor.Client.Utilities;
    using MelviNor.Utilities;
    using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;
    internal class UserSelectionViewModel : UserViewModel, ISelectable {
        private bool isSelected;
        private ICommand select;
        private ICommand enterEditGuestMode;
        private ICommand exitEditGuestMode;
        private ICommand updateGuestDetails;
        public event EventHandler<bool> SelectionChanged;
        public event EventHandler<UserSelectionViewModel> UpdateGuestDetailDone;
        public bool CanSelect {
            get {
                return this.canSelect;
            } set {
                this.canSelect = value;
                this.OnPropertyChanged("CanSelect");
            }
        }
        public bool IsSelected {
            get {
                return this.isSelected;
            } set {
                // An unchanged value or a false CanSelect leaves state untouched and raises
                // nothing. Clearing CanSelect does not deselect an item that is already selected.
                if (this.isSelected != value && this.CanSelect) {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                    // The field is set before the event is raised, so handlers read the new state,
                    // for example true right after selecting.
                    EventHandlerHelper.RaiseEvent<bool>(this.SelectionChanged, this, () => {
                        return this.IsSelected;
                    });
                }
            }
        }
        public ICommand Select => this.select ?? (this.select = new RelayCommand((object p) => {
            this.IsSelected = !this.IsSelected;
        }, null));
        public ICommand EnterEditGuestMode => this.enterEditGuestMode ?? (this.enterEditGuestMode = new RelayCommand((object p) => {
            (p as UserBase).EditGuestMode = true;
        }, null));
        public ICommand ExitEditGuestMode => this.exitEditGuestMode ?? (this.exitEditGuestMode = new RelayCommand(delegate (object p) {
            UserBase userBase = p as UserBase;
            (p as Guest).TempEmail = (p as Guest).Email;
            (p as Guest).TempName = (p as Guest).Name;
            userBase.EditGuestMode = false;
        }, null));
        public ICommand UpdateGuestDetails => this.updateGuestDetails ?? (this.updateGuestDetails = new RelayCommand(delegate (object p) {
            // Handlers run while the guest is still in edit mode, because edit mode is cleared
            // only after they return.
            EventHandlerHelper.RaiseEvent<UserSelectionViewModel>(this.UpdateGuestDetailDone, this, () => {
                return this;
            });
            (p as UserBase).EditGuestMode = false;
        }, delegate (object p) {
            // Reads the wrapped User rather than the command parameter. Non-guests and guests not
            // in edit mode are always allowed; otherwise TempEmail must pass the email check.
            Guest guest = this.User as Guest;
            return guest == null || !guest.EditGuestMode || RegexValidation.IsValidEmailNoASCII(guest.TempEmail);
        }));
        public bool IsAdded {
            get {
                return this.isAdded;
            } set {
                this.isAdded = value;
                this.OnPropertyChanged("IsAdded");
            }
        }
        private bool canSelect = true;
        private bool isAdded = true;
        public UserSelectionViewModel(UserBase user) : base(user) {
        }
    }
}
