// Stand-in for the platform's device editor utilities (025 carries a copy): the base of a
// parameter view model that loads from and saves to a connector and reports edits through
// PropertyChanged.
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public abstract class AbstractViewModel : IParameterDataModel, INotifyPropertyChanged
    {
        private bool _bEnableEvents = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// While false, no change is reported, so loading values does not mark the model changed.
        /// </summary>
        public bool EnableEvents
        {
            get { return _bEnableEvents; }
            set { _bEnableEvents = value; }
        }

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null && EnableEvents)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        public abstract void LoadData(IConnector con);

        public abstract void SaveData(IConnector con);

        /// <summary>
        /// Whether a changed parameter makes the model load again: by default any.
        /// </summary>
        public virtual bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }
    }
}
