/*
 * Keeps the user a view model stands for, fixed at construction. Clone is a shallow
 * MemberwiseClone, so every copy shares the same User object.
 */
namespace MelviNor.Client.Desktop.Application.ViewModel {
    using System;
    using MelviNor.Client.Desktop.Application.Model.Data;
    using MelviNor.Client.UIFramework;
    internal class UserViewModel : ModelBase, ICloneable {
        public UserBase User {
            get;
            private set;
        }
        public UserViewModel(UserBase user) {
            this.User = user;
        }
        public object Clone() {
            return base.MemberwiseClone();
        }
    }
}
