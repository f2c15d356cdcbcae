// Base of the drive tool's view models: property change notification.
using System;
using System.ComponentModel;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public abstract class ViewModelBaseNoEvents : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
