// Base of the drive tool's view models: property change notification and whether the view is enabled.
using System;
using System.ComponentModel;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public abstract class ViewModelBaseNoEvents : INotifyPropertyChanged, IDisposable
    {
        private bool isEnabled;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
