using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace BootstrapperApp
{
    /// <summary>
    /// Property-change notification for the view's bindings; properties are named by lambdas such
    /// as () => TitlePre.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies only when it differs from the current one.
        /// </summary>
        protected void SetNotifyingProperty<T>(Expression<Func<T>> property, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            NotifyDependentPropertyChanged(property);
        }

        protected void NotifyDependentPropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
