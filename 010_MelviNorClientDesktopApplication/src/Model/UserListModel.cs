/*
 * Keeps one shared list of users and merges incoming batches into it: each incoming user either
 * updates the stored entry that IsIdentical matches or is appended. The caller gets back the
 * stored instances for the batch. Merging runs under a private lock, and replacing the whole list
 * raises a UserList change notification.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class UserListModel : ModelBase
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private List<UserBase> userList;
        private IAPIService apiService;

        public List<UserBase> UserList
        {
            get
            {
                return userList;
            }
            set
            {
                userList = value;
                OnPropertyChanged("UserList");
            }
        }


        private object lockObject = new object();

        public UserListModel(IAPIService apiService)
        {
            this.apiService = apiService;
            UserList = new List<UserBase>();
        }

        /// <summary>
        /// Returns the stored objects, not the raw inputs: for an update this is the existing entry
        /// after UpdateNewData, and for a new user it is the added object itself.
        /// </summary>
        public List<UserBase> AddOrUpdateList(IEnumerable<UserBase> rawList)
        {
            var newAddtiondataList = new List<UserBase>();
            lock (lockObject)
            {
                try
                {
                    foreach (var user in rawList)
                    {
                        var existUser = UserList.FirstOrDefault(x => x.IsIdentical(user));
                        if (existUser != null)
                        {
                            existUser.UpdateNewData(user);
                        }
                        else
                        {
                            UserList.Add(user);
                        }

                        // This lookup runs after the add or update, so it finds the entry that is
                        // now in the list for this user.
                        newAddtiondataList.Add(UserList.FirstOrDefault(x => x.IsIdentical(user)));
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception stops the merge partway, so the returned list holds only the
                    // users handled before the failure.
                    logger.Error(ex);
                }
            }
            return newAddtiondataList;
        }
    }
}
