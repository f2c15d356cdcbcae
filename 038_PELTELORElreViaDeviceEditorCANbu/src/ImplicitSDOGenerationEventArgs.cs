/*
 * Payload for the ImplicitSDOGeneration event: keeps the device meta object and SDO list passed to
 * the constructor and returns them read-only.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[ReleasedClass]
	public class ImplicitSDOGenerationEventArgs : EventArgs
	{
		#region Member
		IMetaObject _metaObject;
		IList<ISDO> _lSDOs;
		#endregion

		#region Methods and Functions

		public ImplicitSDOGenerationEventArgs (IMetaObject metaDevice, IList<ISDO> lSDOList)
		{
			_metaObject = metaDevice;
			_lSDOs = lSDOList;
		}

		#endregion


		#region public Services

		public IMetaObject MetaObject { get { return _metaObject; } }
		/// <summary>
		/// Returns the same list reference, so changes by handlers reach the caller.
		/// </summary>
		public IList<ISDO> SDOList { get { return _lSDOs; } }
		#endregion
	}
}
