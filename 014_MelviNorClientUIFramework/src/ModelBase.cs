using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace MelviNor.Client.UIFramework
{
    /// <summary>
    /// Base of the view models and bindable models: raises PropertyChanged, sets a backing field
    /// only when the value really changes, and lets a subclass release what it holds in OnDispose.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(GetPropertyName(propertyExpression));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged; returns false, raising nothing, when the
        /// value equals the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
        {
            return SetProperty(ref storage, value, GetPropertyName(propertyExpression));
        }

        private static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression member = propertyExpression.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not name a property.", "propertyExpression");
            }

            return member.Member.Name;
        }

        /// <summary>
        /// The application's (UI thread's) dispatcher; without an application (a test run), the
        /// calling thread's.
        /// </summary>
        public Dispatcher GetDispatcher()
        {
            var application = System.Windows.Application.Current;
            return application != null ? application.Dispatcher : Dispatcher.CurrentDispatcher;
        }

        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Called by Dispose; a subclass detaches its handlers here and calls the base.
        /// </summary>
        protected virtual void OnDispose()
        {
        }
    }
}
