/*
 * Base class for items in a POU tree view. It holds display and instance data and keeps child
 * items in Items. When IsExpanded or ShowTreeItem is set, it raises PropertyChanged so a bound
 * view can update. It builds a dotted instance path by walking the PouParentItem links, and it
 * offers a case-insensitive, depth-first search of a meta object's sub objects by name.
 */
using EvreZo.Common.PouTreeBrowser;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
	public class BasePouTreeItem : INotifyPropertyChanged
	{
		#region Properties

		public string Comment { get; set; }
		public bool HideColonSeparator { get; set; }

		public string ImplementationType { get; set; }

		public string InstanceClass { get; set; }

		public string InstanceType { get; set; }

		public string InstanceName { get; set; }

		private bool isExpanded;

		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}

		public string KindOfCall { get; set; }


		public IPouTreeItem PouParentItem { get; set; }

		public IPouTreeItem TreeParentItem { get; set; }


		public string POUType { get; set; }

		private bool showTreeItem;

		public bool ShowTreeItem
		{
			get { return showTreeItem; }
			set
			{
				showTreeItem = value;
				OnPropertyChanged("ShowTreeItem");
			}
		}

		/// <summary>
		/// Walks up the PouParentItem chain and prefixes each non-empty parent InstanceName with a
		/// dot, skipping parents whose name is empty. It then turns ".[" into "[" so index parts
		/// attach directly, e.g. parent "a" and own name "[1]" give "a.[1]", which becomes "a[1]".
		/// </summary>
		public string InstanceNameWithNameSpace
		{
			get
			{
				IPouTreeItem parItem = PouParentItem;
				string name = InstanceName;
				while (parItem != null)
				{
					if (!string.IsNullOrEmpty(parItem.InstanceName))
					{
						name = parItem.InstanceName + "." + name;
					}
					parItem = parItem.PouParentItem;
				}
				return name.Replace(".[", "[");
			}
		}

		public List<IPouTreeItem> Items
		{
			get { return items; }
		}

		protected List<IPouTreeItem> items = new List<IPouTreeItem>();

		#endregion Properties

		#region Ctor

		public BasePouTreeItem()
		{
			InstanceName = string.Empty;
			// New items start visible; this goes through the property setter, so PropertyChanged
			// is raised.
			ShowTreeItem = true;
		}

		/// <summary>
		/// Depth-first, pre-order search: a matching stub is added before its own sub objects are
		/// searched. Any exception ends the walk quietly, and the matches already collected stay in
		/// the list.
		/// </summary>
		protected void GetMetaObjectByName(IMetaObjectStub metaObjectStub, string metaObjectName, List<IMetaObjectStub> metaObjectList)
		{
			if (metaObjectName != null)
			{
				try
				{
					foreach (Guid subObjectGuid in metaObjectStub.SubObjectGuids)
					{
						IMetaObjectStub curMetaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, subObjectGuid);
						if (curMetaObjectStub.Name.ToLowerInvariant() == metaObjectName.ToLowerInvariant())
						{
							metaObjectList.Add(curMetaObjectStub);
						}

						GetMetaObjectByName(curMetaObjectStub, metaObjectName, metaObjectList);
					}
				}
				catch
				{

				}
			}
		}

		/// <summary>
		/// Returns the first match in depth-first order, or null when the name is null or nothing
		/// matches.
		/// </summary>
		protected IMetaObjectStub GetMetaObjectByName(IMetaObjectStub metaObjectStub, string metaObjectName)
		{
			if (metaObjectName != null)
			{
				List<IMetaObjectStub> metaObjectList = new List<IMetaObjectStub>();
				try
				{
					GetMetaObjectByName(metaObjectStub, metaObjectName, metaObjectList);
				}
				catch
				{

				}
				if (metaObjectList.Count > 0)
				{
					return metaObjectList[0];
				}
			}

			return null;
		}

		#endregion Ctor

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copies the handler to a local first, so a subscriber removed between the null check
			// and the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged; if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
