/*
 * Builds and holds the tree model behind the record-data parameter editor. Each record from the
 * device description that has a matching project record and is not logically mapped becomes a
 * group root node, and its visible references become child parameter nodes. DisplayRecordData
 * clears the old nodes, rebuilds the tree and sets DataLength, which raises a property-changed
 * event when events are enabled. The columns follow the ColumnConfig enabled states, so
 * CreateColumns must run again after those states change, or the column indexes will not match.
 * Loading and saving go to the Controller, which must be assigned before LoadData or SaveData is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// This is the model of the parameter editor. Its a tree structured model 
    /// </summary>
    internal class PNIOUsrPrmTreeModel : AbstractTreeTableModel, IParameterDataModel, INotifyPropertyChanged
    {
        /// <summary>
        /// This flag starts as true and is only stored and returned here.
        /// </summary>
        private bool _symbolic = true;
        /// <summary>
        /// Flat list of every visible parameter node across all groups. GetUsrPrmNode and
        /// UpdateValues use it so they do not have to walk the tree.
        /// </summary>
        private List<UsrPrmNode> userPrmNodes = new List<UsrPrmNode>();
        /// <summary>
        /// Group nodes created by the last DisplayRecordData call. They are used for lookups by
        /// record index and by SetDefaults.
        /// </summary>
        private List<UsrPrmGroupNode> userPrmGroupNodes = new List<UsrPrmGroupNode>();
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns Controller.
        /// </summary>
        private UserParameterController controller;

        internal UserParameterController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        public PNIOUsrPrmTreeModel()
		{
			CreateColumns();
		}

        /// <summary>
        /// Removes every column, then adds one for each enabled ColumnConfig key in enum order.
        /// ColumnConfig numbers the enabled keys in the same order, so the two stay aligned. For
        /// example, with NAME, VALUE and ALLOWEDVALUE enabled, ColumnConfig gives 0, 1 and 2, and
        /// the columns are added in that order.
        /// </summary>
        internal void CreateColumns()
        {
            int colCount = UnderlyingModel.ColumnCount;
            // Columns are removed from the last one down, so the index of each column still to be
            // removed does not shift.
            for (int col = colCount - 1; col >= 0; col--)
            {
                UnderlyingModel.RemoveColumn(col);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.NAME))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ParameterColumn,
                    HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.VALUE))
            {
                // The value column differs from all others by its DataRefCellEditor and by passing
                // true as the final argument, where every other column passes false.
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ValueColumn, 
                    HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), new DataRefCellEditor(), true);
            }
            if (ColumnConfig.GetEnabledState(ColumnConfig.Key.DATATYPE))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DataTypeColumn, 
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.BYTEOFFSET))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ByteOffsetColumn, 
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.BITOFFSET))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_BitOffsetColumn, 
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.BITLENGTH))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_BitLengthColumn, 
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.DEFAULT))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DefaultValueColumn, 
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.ALLOWEDVALUE))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_ValueRangeColumn, 
                    HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
            if(ColumnConfig.GetEnabledState(ColumnConfig.Key.DESCRIPTION))
            {
                UnderlyingModel.AddColumn(Strings.PNIOSlaveUsrPrm_DescriptionColumn, 
                    HorizontalAlignment.Left, TooltipTreeTableViewRenderer.GetInstance(), TextBoxTreeTableViewEditor.TextBox, false);
            }
        }

        public bool Symbolic
        {
            get
            {
                return _symbolic;
            }
            set
            {
                _symbolic = value;
            }
        }

        /// <summary>
        /// Sum of the description lengths of the records that found a project match. This includes
        /// logically mapped records, which get no tree node.
        /// </summary>
        private uint _dataLength;

        public uint DataLength
        {
            get
            {
                return _dataLength;
            }
            // The setter is private, so only DisplayRecordData assigns it. Each assignment raises
            // "DataLength", even when the value is unchanged.
            private set
            {
                _dataLength = value;
                NotifyPropertyChanged("DataLength");
            }
        }

        /// <summary>
        /// Does nothing when there is no root. Otherwise it reports a structure change at the first
        /// top-level node, taking its index from its parent if it has one, or else from the
        /// sentinel.
        /// </summary>
        public void Invalidate()
        {
            if(UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode newRoot = UnderlyingModel.Sentinel.GetChild(0);
                int index = newRoot.Parent != null ? newRoot.Parent.GetIndex(newRoot) : UnderlyingModel.Sentinel.GetIndex(newRoot);
                RaiseStructureChanged(new TreeTableModelEventArgs(null, index, newRoot));
            }
        }

        /// <summary>
        /// Pairs each description submodule with the project submodule of the same subslot number,
        /// then each record with the project record of the same index. Group nodes follow the order
        /// of the description.
        /// </summary>
        internal void DisplayRecordData(ISO15745Profile gsd, List<Submodule> submodules, List<GsdSubmodule> gsdSubmodules)
		{
            userPrmNodes.Clear();
			userPrmGroupNodes.Clear();
			UnderlyingModel.ClearRootNodes();
            uint dataLength = 0;
            foreach (GsdSubmodule gsdSubmodule in gsdSubmodules)
			{
                Submodule submodule = submodules.Find(match => match.subslotNumber == gsdSubmodule.subslotNumber);
                // When no project submodule has that subslot number, its records add neither nodes
                // nor length.
                if (submodule != null) // note: does not always turn out to be true
				{
					foreach (GsdRecordData gsdRecordData in gsdSubmodule.recordData)
					{
						RecordData recordData = submodule.recordData.Find(match => match.index == gsdRecordData.index);
						if (recordData != null)
						{
                            // Length is added before the logical-mapping check. For example, with
                            // records of length 4 and 8 where the second is mapped logically,
                            // DataLength becomes 12 but only one group node is built.
                            dataLength += gsdRecordData.length;
							if (!recordData.isMappedLogical)
							{
                                UsrPrmGroupNode recordDataNode = CreateRecordDataNode(gsd, submodule, recordData, gsdRecordData);
								if (recordDataNode != null)
									userPrmGroupNodes.Add(recordDataNode);
							}
						}
					}
				}
			}
            DataLength = dataLength;
		}

		/// <summary>
		/// Single-submodule form. It expects every description record to have a project record with
		/// the same index, because the record found here is used directly. Every description record
		/// adds its length.
		/// </summary>
		internal void DisplayRecordData(ISO15745Profile gsd, Submodule submodule, GsdSubmodule gsdSubmodule)
		{
            userPrmNodes.Clear();
			userPrmGroupNodes.Clear();
			UnderlyingModel.ClearRootNodes();

            uint dataLength = 0;

			foreach (GsdRecordData gsdRecordData in gsdSubmodule.recordData)
			{
				RecordData recordData = submodule.recordData.Find(match => match.index == gsdRecordData.index);
                dataLength += gsdRecordData.length;
				if (!recordData.isMappedLogical)
				{
                    UsrPrmGroupNode recordDataNode = CreateRecordDataNode(gsd, submodule, recordData, gsdRecordData);
					if (recordDataNode != null)
						userPrmGroupNodes.Add(recordDataNode);
				}
			}
            DataLength = dataLength;
		}

        /// <summary>
        /// Returns null and adds nothing when the description record has no Ref list. Otherwise the
        /// group is added as a root before its children, and only visible references become
        /// children and enter userPrmNodes.
        /// </summary>
        private UsrPrmGroupNode CreateRecordDataNode(ISO15745Profile gsd, Submodule submodule, RecordData recordData, GsdRecordData gsdRecordData)
		{
			ParameterRecordDataT recordDataItem = gsdRecordData.recordDataItem;
			if (recordDataItem.Ref != null)
			{
                UsrPrmGroupNode recordDataPAEANode = new UsrPrmGroupNode(this, Sentinel, gsd, submodule, recordData, gsdRecordData);
                UnderlyingModel.AddRootNode(recordDataPAEANode);

				foreach (RecordDataRefT recordRef in recordDataItem.Ref)
				{
					if(recordRef.Visible)
					{
                        UsrPrmNode usrPrmNode = new UsrPrmNode(this, recordDataPAEANode, gsd, submodule, recordData, recordRef);
                        recordDataPAEANode.AddChild(usrPrmNode);
                        userPrmNodes.Add(usrPrmNode);
					}
				}
				return recordDataPAEANode;
			}
			else
				return null;
		}

        /// <summary>
        /// Matches only by byte offset and bit offset, and the first match wins. If several groups
        /// have references at the same offsets, the node from the group built first is returned.
        /// Nodes without a RecordDataRef are skipped, and null is returned when nothing matches.
        /// </summary>
        internal UsrPrmNode GetUsrPrmNode(RecordDataRefT selectedRecord)
        {
            foreach (UsrPrmNode userPrmNode in userPrmNodes)
            {
                if (userPrmNode.RecordDataRef != null && 
                    userPrmNode.RecordDataRef.ByteOffset == selectedRecord.ByteOffset && 
                    userPrmNode.RecordDataRef.BitOffset == selectedRecord.BitOffset)
                    return userPrmNode;
            }

            return null;
        }

		/// <summary>
		/// Matches only by record index and returns the first group found, or null.
		/// </summary>
		internal UsrPrmGroupNode GetUsrPrmGroupNode(RecordData recordData)
		{
			foreach(UsrPrmGroupNode usrPrmGroupNode in userPrmGroupNodes)
			{
				if (usrPrmGroupNode.RecordData != null && usrPrmGroupNode.RecordData.index == recordData.index)
                    return usrPrmGroupNode;
			}

			return null;
		}

		/// <summary>
		/// Both LoadData and SaveData pass straight to Controller, which must already be set.
		/// </summary>
		public void LoadData(IConnector con)
		{
			Controller.LoadData(con);
		}

		public void SaveData(IConnector con)
		{
			Controller.SaveData(con);
		}

		/// <summary>
		/// Tells the caller whether a parameter change needs a reload. It returns true for the
		/// module-parameters id or for any id the factory reports as a record-data id, and false
		/// for any other id.
		/// </summary>
		public bool CheckReload(object sender, ParameterChangedEventArgs e)
		{
            long id = e.Parameter.Id;
			if (id == Parameters.ModuleParameters.Id)
				return true;
			if(ParamIDFactory.CheckIsRecordDataID(id))
				return true;
			return false;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		internal void NotifyPropertyChanged(string info)
		{
			if(PropertyChanged != null && EnableEvents)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

		/// <summary>
		/// While this is false, notifications are dropped, not queued, so nothing is raised for
		/// changes made in that time.
		/// </summary>
		private bool _bEnableEvents = true;

		public bool EnableEvents
		{
			get
			{
				return _bEnableEvents;
			}
			set
			{
				_bEnableEvents = value;
			}
		}

        /// <summary>
        /// Resets every group to its defaults, then raises a single "RecordData" notification
        /// instead of one per node.
        /// </summary>
        internal void SetDefaults()
        {
            foreach (UsrPrmGroupNode node in userPrmGroupNodes)
            {
                node.SetDefaultValue();
            }
            NotifyValuesChanged();
        }

        internal void NotifyValuesChanged()
        {
            NotifyPropertyChanged("RecordData");
        }

		/// <summary>
		/// Refreshes each parameter node's value. It raises no notification itself.
		/// </summary>
		internal void UpdateValues()
		{
            foreach (UsrPrmNode paeaNode in userPrmNodes)
			{
				paeaNode.UpdateValue();
			}
		}
	}

	/// <summary>
	/// Submodule built from one of three kinds of description item. Only the field matching the
	/// constructor used is set, and the other two stay null. Only the interface constructor sets
	/// subslotNumber.
	/// </summary>
	internal class GsdSubmodule : Submodule
	{
		public SubmoduleItemBaseT submoduleItem;
		public PortSubmoduleItemBaseT portSubmoduleItem;
		public InterfaceSubmoduleItemT interfaceSubmoduleItem;
		public bool PROFIsafeSupported;
		public GsdFRecordData fRecordData;
        public uint submoduleprop;
        /// <summary>
        /// IOPS and IOCS lengths default to 1 and are replaced only when a virtual submodule has
        /// IOData.
        /// </summary>
        public uint uiIOPS = 1;
        public uint uiIOCS = 1;

        internal GsdSubmodule(SubmoduleItemBaseT virtualSubmodule)
        {
            submoduleItem = virtualSubmodule;
            this.identNr = Primitives.ReadIdentNr(virtualSubmodule.SubmoduleIdentNumber);
            if (virtualSubmodule.IOData != null)
            {
                // The INPUT and OUTPUT bits are set only when that direction has data items.
                // IOData with no items leaves submoduleprop at 0.
                if (virtualSubmodule.IOData.Input != null && virtualSubmodule.IOData.Input.DataItem != null)
                    submoduleprop = submoduleprop | (uint)SubModuleProp.INPUT;
                if (virtualSubmodule.IOData.Output != null && virtualSubmodule.IOData.Output.DataItem != null)
                    submoduleprop = submoduleprop | (uint)SubModuleProp.OUTPUT;
                uiIOPS = virtualSubmodule.IOData.IOPS_Length;
                uiIOCS = virtualSubmodule.IOData.IOCS_Length;
            }
            PROFIsafeSupported = virtualSubmodule.PROFIsafeSupported;
            this.api = virtualSubmodule.API;
        }

		internal GsdSubmodule(PortSubmoduleItemBaseT portSubmoduleItem)
		{
			this.portSubmoduleItem = portSubmoduleItem;
            this.identNr = Primitives.ReadIdentNr(portSubmoduleItem.SubmoduleIdentNumber);
		}

		internal GsdSubmodule(InterfaceSubmoduleItemT interfaceSubmoduleItem)
		{
			this.interfaceSubmoduleItem = interfaceSubmoduleItem;
			this.subslotNumber = interfaceSubmoduleItem.SubslotNumber;
            this.identNr = Primitives.ReadIdentNr(interfaceSubmoduleItem.SubmoduleIdentNumber);
		}

	}

	/// <summary>
	/// Copies the index, length and transfer sequence from the description item, and builds the
	/// initial data bytes through RecordDataFactory.
	/// </summary>
	internal class GsdRecordData : RecordData
	{
		public ParameterRecordDataT recordDataItem;

		internal GsdRecordData(ParameterRecordDataT recordDataItem)
		{
			this.recordDataItem = recordDataItem;
			this.index = recordDataItem.Index;
			this.length = recordDataItem.Length;
			this.transferSequence = recordDataItem.TransferSequence;
            this.data = RecordDataFactory.CreateRecordData(recordDataItem);
		}
	}

	/// <summary>
	/// The F-parameter record always has length 16 and a zero-filled 16-byte buffer, whatever the
	/// item holds. Only the CRC, index and transfer sequence are taken from the item.
	/// </summary>
	internal class GsdFRecordData : RecordData
	{
		public F_ParameterRecordDataT fRecordDataItem;
		public UInt16 f_ParamDescCRC;

		internal GsdFRecordData(F_ParameterRecordDataT fRecordDataItem)
		{
			this.fRecordDataItem = fRecordDataItem;
			this.f_ParamDescCRC = fRecordDataItem.F_ParamDescCRC;
			this.index = fRecordDataItem.Index;
			this.length = 16;
			this.transferSequence = fRecordDataItem.TransferSequence;
			this.data = new byte[16]; // Fixed length
		}
	}
}
