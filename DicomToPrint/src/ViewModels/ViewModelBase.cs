/*
 * Base for view models. OnPropertyChanged raises PropertyChanged with the caller's member name,
 * and SetProperty stores and announces a value only when it differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DicomToPrint.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equals(object, object) handles nulls. The bool lets setters run follow-up work only
            // on real changes.
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
