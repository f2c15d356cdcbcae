/*
 * Builds a tree node for one device whose children are created once, in the constructor, from the
 * device's parameter sets and library function block instances. It collects them first for the
 * device itself and then for each connector. The node is always a root (no parent), is never
 * editable, and shows only the device name in column 0; an empty child list is kept for a null
 * device.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Node to be used in a TreeTableView.
	/// </summary>
	public class PropDeviceNode : ITreeTableNode2
	{
		/// <summary>
		/// May be null; every member that reads the device checks for null first, except
		/// HasDeviceProperty, which passes DeviceIdentification on as null.
		/// </summary>
		private IDeviceObject m_Device;
		private TreeTableView m_ttvDev;
		private IList<ITreeTableNode2> m_Children;

		public PropDeviceNode(IDeviceObject device, TreeTableView ttvDev)
		{
			this.m_Device = device;
			this.m_ttvDev = ttvDev;
			this.m_Children = new List<ITreeTableNode2>();

			if(device == null)
				return;


			// The loop starts at -1 so that the first pass uses a null connector id for the
			// device-level data, and each later pass uses one connector's id. For example, two
			// connectors give three passes: null, connector 0 and connector 1. Within each pass,
			// parameter children come before library children.
			for(int i = -1; i < this.m_Device.Connectors.Count; i++)
			{
				IParameterSet parSet = null;
				IRequiredLibsList libs = null;
				int? connId;

				if(i != -1)
					connId = m_Device.Connectors[i].ConnectorId;
				else
					connId = null;

				parSet = IOH.GetParamSet(m_Device, connId);

				libs = DGH.GetRequiredLibs(m_Device, connId);

				if(parSet != null && parSet.Count > 0)
				{
					// Parameters whose ChannelType is None or OutputReadOnly get no child node.
					foreach(IParameter par in parSet)
						if(par.ChannelType != ChannelType.None && par.ChannelType != ChannelType.OutputReadOnly)
							m_Children.Add(new PropDeviceDataElementNode(par, connId, this.m_ttvDev, this, this));
				}
				if(libs != null && libs.Count > 0)
				{
					foreach(IRequiredLib curLib in libs)
					{
						// One child is added for each function block instance of each required
						// library.
						foreach(IFbInstance fbInst in curLib.FbInstances)
							this.m_Children.Add(new PropDeviceLibFBNode(curLib, fbInst, this.m_ttvDev, this));
					}
				}
			}
		}


		/// <summary>See <see cref="ITreeTableNode.Children"/>.</summary>
		public IList<ITreeTableNode2> Children
		{ get { return m_Children; } }

		/// <summary>True if the device is known to ST/DevGen.</summary>
		public bool IsDeviceKnown
		{
			get
			{
				if(this.m_Device == null)
					return false;

				return GeneratedDeviceProperties.IsDevIdKnown(this.m_Device.DeviceIdentification);
			}
		}


		public bool HasDeviceProperty(string stProp)
		{
			return GeneratedDeviceProperties.AllPropertiesOfDevIds(
				new IDeviceIdentification[] { this.DeviceIdentification }).Contains(stProp);
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return Strings.DevGen_Dlg_Device;
		}

		public int ChildCount
		{ get { return this.m_Children.Count; } }

		/// <summary>
		/// An index outside 0..ChildCount-1 returns null instead of throwing.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			if(nIndex >= 0 && nIndex < this.m_Children.Count)
				return this.m_Children[nIndex];
			return null;
		}

		/// <summary>
		/// The cast throws for a node that is not an ITreeTableNode2; a node that is not a child
		/// gives -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return this.m_Children.IndexOf((ITreeTableNode2)node);
		}

		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				if(this.m_Device == null)
					return null;
				return this.m_Device.DeviceIdentification;
			}
		}

		public IDeviceObject Device
		{ get { return this.m_Device; } }

		public object GetValue(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
				case 0: // name
					if(this.m_Device == null)
						return String.Empty;

					return this.m_Device.DeviceInfo.Name;
				default:
					break;
			}

			return String.Empty;
		}

		public bool HasChildren
		{ get { return this.m_Children.Count > 0; } }

		public bool IsEditable(int nColumnIndex)
		{ return false; }

		public ITreeTableNode Parent
		{ get { return null; } }

		public void SetValue(int nColumnIndex, object value)
		{ }

		/// <summary>
		/// There is no range check, so an index outside the list throws from the list indexer.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode2 tmp = this.m_Children[nIndex1];

			this.m_Children[nIndex1] = this.m_Children[nIndex2];
			this.m_Children[nIndex2] = tmp;
		}
	}
}
