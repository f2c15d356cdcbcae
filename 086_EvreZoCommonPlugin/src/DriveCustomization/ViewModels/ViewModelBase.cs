using System;
using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    /// <summary>
    /// Base of the drive customization editor's view models: property change notification, the
    /// editor the page works on, and disposal.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual DriveCustomizationEditor DriveCustomizationEditor { get; set; }

        public virtual string Name { get; set; }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
