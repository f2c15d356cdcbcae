/*
 * Keeps a driver name and binds it to a driver object as driver events arrive. It raises
 * property-changed notices for Driver and Name so bound views refresh.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class BlockDriverReference:AbstractViewModel, IBlockDriverReference
	{
		private ICmpBlkDrv driver;
		private string driverName;

		public BlockDriverReference(string driverName)
		{
			this.driverName=driverName;
		}

		/// <summary>
		/// An unbound reference binds on a New event whose driver name matches. A Delete of the
		/// bound driver clears it but keeps the name, so a later New with that same name binds
		/// again.
		/// </summary>
		public void DriverChanged(object sender, DriverEventArgs args)
		{
		    if ( driver==null && args.Driver.Name==driverName && args.EventType==DriverEventType.New )
		    {
		        Driver=args.Driver;
		        return;
		    }

            // Compares object references, because == on interface types cannot be overloaded.
            if ( driver==args.Driver )
			    switch (args.EventType)
			    {
				    case DriverEventType.Delete:
					    Driver=null;
					    break;
				    case DriverEventType.Update:
					    // On Update the stored name takes the driver's current name, so a renamed
					    // driver keeps its reference.
					    driverName=driver.Name;
					    NotifyPropertyChanged("Name");
					    break;
			    }
		}

		public string Name
		{
			get { return driverName; }
		}

		public ICmpBlkDrv Driver
		{
			get { return driver; }
			set 
			{
				driver=value;
				NotifyPropertyChanged("Driver");
			}
		}
	}
}
