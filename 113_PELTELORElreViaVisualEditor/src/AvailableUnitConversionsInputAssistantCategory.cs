/*
 * Supplies unit conversion names to the input assistant as a flat list. SetObjectData records
 * which unit conversion object to read. GetItems then loads that object and turns each entry of
 * its conversion list into an item carrying the conversion name, the type name and the type's
 * small icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory"/> for unit conversions.
	/// </summary>
	[TypeGuid("{A63A082D-7687-4C89-BA87-FB7474D78B37}")]
	public class AvailableUnitConversionsInputAssistantCategory :
		InputAssistant.IInputAssistantCategory
		, InputAssistant.IUnitConversionInputAssistantCategory
	{
		private string _stName;

		/// <summary>
		/// -1 means SetObjectData has not set a project yet; CollectItems reads nothing until both
		/// this and the guid are set.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _objGuid;

		public InputAssistant.IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return CollectItems(bStructuredView, nProjectHandle, objectGuid);
		}

		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		public bool EnableStructuredView
		{	get { return false; }
		}


		public void SetObjectData(int nProjectHandle, Guid objGuid, string name)
		{ 
				_nProjectHandle = nProjectHandle; 
				_objGuid = objGuid;
				_stName = name;
		}

		#region additional methodes

		private UnitConversionInputAssistantItem[] CollectItems(bool bStructuredView, int nRequestingProjHandle, Guid gdrequestingObj)
		{			
			ArrayList arItems = new ArrayList();

			// An empty requesting guid gives an empty array, not null, before any object is read.
			if (gdrequestingObj == Guid.Empty)
				return new UnitConversionInputAssistantItem[0];

			if (_nProjectHandle != -1 && _objGuid != Guid.Empty)
			{	
				IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objGuid);

				// If the loaded object is not a unit conversion object, the result stays empty.
				IUnitConversionObject uc = mo.Object as IUnitConversionObject;
				if (uc != null)
				 {
					 foreach (IUnitConversionBase uct in uc.ConversionList)
						 arItems.Add(new UnitConversionInputAssistantItem(uct.ConversionName, uct.ConversionType.Name, uct.ConversionType.SmallIcon));
				 }
			}

			UnitConversionInputAssistantItem[] ret = new UnitConversionInputAssistantItem[arItems.Count];
			arItems.CopyTo(ret);

			return ret;
		}
			
		#endregion

	}
}
