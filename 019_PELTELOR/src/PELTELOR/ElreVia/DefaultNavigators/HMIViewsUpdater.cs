using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// This class offers the functionality to notify the modules registered to this event, which ones
	/// are regarding a change of active application.
	/// </summary>
	internal class HMIViewsUpdater
	{
		#region Private data members
			WeakMulticastDelegate		_ehActiveApplicationChanged;
		#endregion

		static HMIViewsUpdater s_Singleton;

		/// <summary>
		/// Initializes an instance of the class <see cref="HMIViewsUpdater"/>
		/// </summary>
		public HMIViewsUpdater()
		{
			// Creating a second instance throws, so the one instance stays the only one.
			if (s_Singleton != null)
				throw new InvalidOperationException("There must be only one instance of HMIViewsUpdater");
			s_Singleton = this;
		}

		internal static HMIViewsUpdater Singleton
		{
			get
			{
				if (s_Singleton == null)
				{
					// The constructor stores itself in s_Singleton. This is not guarded against
					// concurrent first access.
					new HMIViewsUpdater();
				}
				return s_Singleton;
			}
		}

		#region events
		internal event ProjectChangedEventHandler ActiveApplicationChanged
		{
			// CombineUnique keeps each handler only once, and the weak delegate is meant not to
			// keep subscribers alive.
			add { _ehActiveApplicationChanged = WeakMulticastDelegate.CombineUnique(_ehActiveApplicationChanged, value); }
			remove { _ehActiveApplicationChanged = WeakMulticastDelegate.Remove(_ehActiveApplicationChanged, value); }
		}
		#endregion

		/// <summary>
		/// Call active application changed event
		/// </summary>
		internal void CallActiveApplicationChangedEvent()
		{
			if ( _ehActiveApplicationChanged != null )
				_ehActiveApplicationChanged.Invoke( new object[] { APEnvironment.Engine.Projects.PrimaryProject } );
		}
	}
}
