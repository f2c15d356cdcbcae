/*
 * Event payload for AutoPDOMappingGeneration: the constructor stores a device meta object, a PDO
 * list and a PDO direction, and read-only properties return them.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[ReleasedClass]
	public class AutoPDOMappingGenerationEventArgs : EventArgs
	{
		#region Member
		IMetaObject _metaObject;
		IList<IPDO> _lPDOs;
		PDOType _eType;
		#endregion

		#region Methods and Functions

		public AutoPDOMappingGenerationEventArgs (IMetaObject metaDevice, IList<IPDO> lPDOList, PDOType eType)
		{
			_metaObject = metaDevice;
			_lPDOs = lPDOList;
			_eType = eType;
		}
		#endregion


		#region public Services

		public IMetaObject MetaObject { get { return _metaObject; } }
		/// <summary>
		/// Returns the stored list itself, so handlers see and change the constructor caller's
		/// list.
		/// </summary>
		public IList<IPDO> PDOList { get { return _lPDOs; } }
		public PDOType Type { get { return _eType; } }
		#endregion
	}
}
