using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util {
	/// <summary>
	/// This is a simple implementation of the IParameterDataModel interface.
	/// It provides some basic functionality that makes implementing a view model easier.
	/// Simply use <code>NotifyPropertyChanged(string propertyName)</code> in properties when a value changes.
	/// Additionally you can use <code>EnableEvents</code> to temporarily disable event firing while updating multiple properties.
	///
	/// </summary>
	public abstract class AbstractViewModel : IParameterDataModel, INotifyPropertyChanged {

		/// <summary>
		/// the event is thrown when a property has been changed, so that the GUI can update itself.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// calls all subscribers to PropertyChanged with the supplied parameter
		/// </summary>
		/// <param name="info">name of the changed property</param>
		protected void NotifyPropertyChanged(string info) {
			// When events are disabled, notifications are dropped, not queued. Re-enabling replays
			// nothing, so the caller must refresh the view itself.
			if (this.PropertyChanged != null && this.EnableEvents) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		/// <summary>
		/// Events are enabled by default.
		/// </summary>
		private bool _bEnableEvents = true;
		/// <summary>
		/// switch to turn event firing of next NotifyPropertyChanged call on/off.
		/// 
		/// eg.
		///   model.EnableEvents = false;
		///   for(int i=0; i<12; i++) {
		///     model.Value[i] = i*i;
		///   }
		///   model.EnableEvents = true;
		///   
		/// PropertyChanged events are not raised while events are disabled.
		/// </summary>
		public bool EnableEvents {
			// This is a plain flag with no nesting count. An inner disable/enable pair turns
			// events back on for an outer one that is still updating.
			set { this._bEnableEvents = value; }
			get { return this._bEnableEvents; }
		}

		/// <summary>
		/// implements the interface method
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		public abstract bool CheckReload(object sender, ParameterChangedEventArgs e);

		/// <summary>
		/// implements the interface method
		/// </summary>
		/// <param name="con"></param>
		public abstract void LoadData(IConnector con);

		/// <summary>
		/// implements the interface method
		/// </summary>
		/// <param name="con"></param>
		public abstract void SaveData(IConnector con);
	}
}
