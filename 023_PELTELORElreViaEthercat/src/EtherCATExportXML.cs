/*
 * Builds the command objects that go into an EtherCAT configuration export and reads the master
 * settings that decide how that export and its menu behave. GetMasterDevice finds the master from
 * the single node selected in the primary project. The FillEcatCmd overloads form a chain in which
 * each one adds a single feature, such as a count, a validate block or a requires value, and then
 * defers to the base overload that builds the addressed command. The FillCycleFrameCmd overloads
 * build cyclic frame commands, and AddCyclicCmd packs those commands into frames by size.
 * GetMasterSettings copies the master's host parameters into the instance fields, and
 * CheckMenuEnable calls it before it reads them.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml.Schema;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceScan;


namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        #region Member

        
        /// <summary>
        /// Read from the master's host parameters by GetMasterSettings, like the master use-LRW
        /// flag and the external sync mode flag that follow.
        /// </summary>
        private bool _bUseSyncUnits;
        private bool _bReferenceClockSet;
        private bool _bMasterUseLRW;
        private bool _bDCEnable;
        private bool _bExternalSyncMode;
        
        private Int32 _iInputOffset;
        private Int32 _iOutputOffset;

        private bool _bFirstInputSet;
        private bool _bFirstOutputSet;

        private Int32 _iInputStartOffset;
        private Int32 _iOutputStartOffset;

        /// <summary>
        /// Holds offsets into the process image as an Int32.
        /// </summary>
        private Int32 _iMailboxOffset;
        /// <summary>
        /// Set by GetMasterSettings from the sync window monitoring host parameter. It keeps its
        /// previous value when no connector carries that parameter, and it becomes 0 when the text
        /// does not parse.
        /// </summary>
        private UInt32 _uiSyncWindowMonitoring;
        
        private Int32 _iNumberMailboxFMMUSlaves;
        /// <summary>
        /// Taken from EtherCATAdaption each time GetMasterSettings runs, whether or not a master is
        /// passed.
        /// </summary>
        private bool _bIncludeFillBitsInENI;
        private bool _bCustomENIExport;
        private bool _bIgnoreManualAdress;
        /// <summary>
        /// Reset to false at the start of GetMasterSettings and set to true when any connector
        /// reports a configuration version at or above the threshold there.
        /// </summary>
        private bool _bNewMDPConfig;
        /// <summary>
        /// Together with the use-cycle-times and cycle-times-in-params flags below, this decides
        /// the outcome of CheckMenuEnable.
        /// </summary>
        private bool _bMessagesPerTask;
        private bool _bUseCycleTimes;
        private bool _bCycleTimesInParams;
        /// <summary>
        /// Parsed as Int64 from the master cycle time parameter. It becomes 0 if the text is not a
        /// number.
        /// </summary>
        private Int64 _lMasterCycleTime;
        #endregion


         
        #region Methods

        /// <summary>
        /// returns the active master device object
        /// </summary>
        /// <returns></returns>
        public static IDeviceObject  GetMasterDevice()
        {
            // With no primary project open, there is nothing to inspect, so the method returns
            // null.
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return null;
            }

            // An empty or missing selection returns null, and so does a selection of more than one
            // node, so only a single selected node can yield a master.
            ISVNode[] selectedNodes = project.SelectedSVNodes;
            if (selectedNodes == null || selectedNodes.Length == 0)
            {
                return null;
            }

            if (selectedNodes.Length > 1)
            {
                return null;
            }

            // The stub is used only to check the object type before the full object is fetched for
            // reading. The assert takes effect only in debug builds.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);

            Debug.Assert(stub != null);

            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                
                if (metaObj != null)
                {
                    // Named slave, but this is the selected device itself. It is returned either
                    // because its type is the master type or because it has a parent connector on
                    // the common EtherCAT interface.
                    IDeviceObject slave = (IDeviceObject)metaObj.Object;

                    if (slave.DeviceIdentification.Type == ETCConstants.MASTER_TYPE)
                    {
                        return slave;
                    }
                    
                    // Accepts a device whose type is not the master type but which exposes a
                    // parent-role connector on the common EtherCAT interface. The first such
                    // connector ends the search.
                    foreach (IConnector conn in slave.Connectors)
                    {
                        if (conn.ConnectorRole == ConnectorRole.Parent && conn.Interface == EthercatDeviceDescriptionConverter.INTERFACE_COMMON_ETHC)
                        {
                            return slave;
                        }
                    }  
                    
                }
            }

            // Reached when the node is not a device, the object could not be read, or neither test
            // matched.
            return null;
        }
      
        /// <summary>
        /// The shortest entry point for a command with a validate block and a count. It fixes the
        /// validate type to EQ and passes everything on to the next overload.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions,EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo,object Data,byte[] byValidateData,byte[] byValidateMask,int iTimeout,string stComment,
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave,int iCnt,int iRetries)
        {
            return FillEcatCmd(transitions,Cmd,iAdp,iAdo,Data,byValidateData,byValidateMask,iTimeout,stComment,requires,bBeforeSlave,iCnt,iRetries,EtherCATConfigClass.ECatCmdTypeValidateType.EQ);
        }

        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment,
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave, int iCnt, int iRetries,
            EtherCATConfigClass.ECatCmdTypeValidateType validatetype)
        {
            // Builds the validated command without a count, then sets Cnt and its Specified flag.
            // Unlike the overload that takes no validate data, it sets Cnt even when iCnt is 0 or
            // negative.
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data,byValidateData, byValidateMask, iTimeout, stComment, requires, bBeforeSlave, iRetries, validatetype);
            cmd.Cnt = iCnt;
            cmd.CntSpecified = true;
            return cmd;
        }
         
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, byte[] byValidateData, byte[] byValidateMask, int iTimeout, string stComment,
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave, int iRetries)
        {
            // Same as the overload with an explicit validate type, with the type fixed to EQ.
            return FillEcatCmd(transitions,Cmd,iAdp,iAdo,Data,byValidateData,byValidateMask,iTimeout,stComment,requires,bBeforeSlave,iRetries,EtherCATConfigClass.ECatCmdTypeValidateType.EQ);
        }

        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, byte[] byValidateData, byte[] byValidateMask,int iTimeout,string stComment,
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave, int iRetries,EtherCATConfigClass.ECatCmdTypeValidateType validatetype)
        {
            // Resolves to the overload that sets Requires, so every validated command also carries
            // a requires value.
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, requires, bBeforeSlave,iRetries);
            
            // A validate block is always attached, even when both the data and the mask are null.
            // In that case only the type and the timeout are set.
            EtherCATConfigClass.ECatCmdTypeValidate val = new EtherCATConfigClass.ECatCmdTypeValidate();
            val.Type = validatetype;
            cmd.Item1 = val;
            if(byValidateData != null)
                val.Data = byValidateData;
            
            if (byValidateMask != null)
                val.DataMask = byValidateMask;

            val.Timeout = iTimeout;
            return cmd;
        }

         
        /// <summary>
        /// Sets Cnt only when iCnt is positive. Passing 0 or a negative number leaves Cnt
        /// unspecified, so no count is written. For example, iCnt = 4 writes Cnt 4, while iCnt = 0
        /// writes nothing.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, string stComment, PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave, int iCnt,int iRetries)
        {
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, requires, bBeforeSlave,iRetries);
            if (iCnt > 0)
            {
                cmd.Cnt = iCnt;
                cmd.CntSpecified = true;
            }
            return cmd;
        }

        

        /// <summary>
        /// Variant without requires that always marks Cnt as specified, including when the value is
        /// 0.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, string stComment, bool bBeforeSlave, int iCnt, int iRetries)
        {
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, bBeforeSlave,iRetries);
            cmd.Cnt = iCnt;
            cmd.CntSpecified = true;
            return cmd;
        }

        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd,
            int iAdp, int iAdo, object Data, string stComment, PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.ECatCmdTypeRequires requires, bool bBeforeSlave,int iRetries)
        {
            // The base command is built first, then Requires is added and always marked as
            // specified.
            EtherCATConfigClass.ECatCmdType cmd = FillEcatCmd(transitions, Cmd, iAdp, iAdo, Data, stComment, bBeforeSlave,iRetries);    
            cmd.Requires = requires;
            cmd.RequiresSpecified = true;
            return cmd;
        }

        
        /// <summary>
        /// Base builder that every FillEcatCmd overload ends in. It sets the command code, the
        /// transitions, the comment, the retries, the position and offset address pair, and the
        /// data payload.
        /// </summary>
        private EtherCATConfigClass.ECatCmdType FillEcatCmd(List<EtherCATConfigClass.TransitionType> transitions, EtherCATExportXML.ECatCommands Cmd, 
            int iAdp, int iAdo, object Data, string stComment, bool bBeforeSlave, int iRetries)
        {
            EtherCATConfigClass.ECatCmdType cmd = new EtherCATConfigClass.ECatCmdType();
            cmd.Cmd = (Int32)Cmd;

            // Copies the caller's transition list into a new array, so later changes to the list
            // do not reach the command. An empty list gives an empty array.
            cmd.Transition = new EtherCATConfigClass.TransitionType[transitions.Count];
            for (int i = 0; i < transitions.Count; i++)
            {
                cmd.Transition[i] = EtherCATConfigClass.TransitionType.II;
                cmd.Transition[i] = transitions[i];
            }

            cmd.BeforeSlave = bBeforeSlave;
            // The paired Specified flag follows the value, so BeforeSlave is emitted only when
            // true and left out when false, following the XmlSerializer Specified convention that
            // these classes use.
            cmd.BeforeSlaveSpecified = bBeforeSlave;
         
            cmd.Comment = stComment;

            cmd.Retries = iRetries;
            // A value of -1 means no retries value. For example, iRetries = 3 marks Retries as
            // written, while -1 leaves it out.
            cmd.RetriesSpecified = !(iRetries == -1);

            // Items and ItemsElementName are parallel arrays. Each value in Items is tagged by the
            // element name at the same index, which ends up as Adp for iAdp and Ado for iAdo.
            cmd.Items = new Int32[2];
            cmd.Items[0] = iAdp;
            cmd.Items[1] = iAdo;
            cmd.ItemsElementName = new EtherCATConfigClass.ItemsChoiceType[2];
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType.Addr;
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType.Adp;
            cmd.ItemsElementName[1] = EtherCATConfigClass.ItemsChoiceType.Addr;
            cmd.ItemsElementName[1] = EtherCATConfigClass.ItemsChoiceType.Ado;

            // Data is stored as an untyped object and passed through exactly as given.
            cmd.Item = Data;
            

            return cmd;
        }


        /// <summary>
        /// Builds a cyclic frame command addressed by position and offset. Item holds the data
        /// length, which AddCyclicCmd later reads as an Int32 to size frames.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> states, EtherCATExportXML.ECatCommands Cmd,
            Int32 iAdp, Int32 iAdo, Int32 iDataLength, string stComment, int iInputOffs, int iOutputOffs)
        {
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd();
            cmd.Cmd = (Int32)Cmd;

            cmd.State = new EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState[states.Count];
            for (int i = 0; i < states.Count; i++)
            {
                cmd.State[i] = EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.INIT;
                cmd.State[i] = states[i];
            }
            
            cmd.Comment = stComment;

            // Input and output offsets are copied straight from the caller. This overload does not
            // compute or check them.
            cmd.InputOffs = iInputOffs;
            cmd.OutputOffs = iOutputOffs;

            cmd.Item = iDataLength;
            cmd.Items = new Int32[2];
            cmd.Items[0] = iAdp;
            cmd.Items[1] = iAdo;
            cmd.ItemsElementName = new EtherCATConfigClass.ItemsChoiceType2[2];
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType2.Addr;
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType2.Adp;
            cmd.ItemsElementName[1] = EtherCATConfigClass.ItemsChoiceType2.Addr;
            cmd.ItemsElementName[1] = EtherCATConfigClass.ItemsChoiceType2.Ado;

            return cmd;
        }


        /// <summary>
        /// Same as the position and offset overload, plus a Cnt value that is always marked as
        /// specified.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> states, EtherCATExportXML.ECatCommands Cmd,
           Int32 iAdp, Int32 iAdo, Int32 iDataLength, string stComment, Int32 iCnt, int iInputsOffs, int iOutputOffs)
        {
            EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd = FillCycleFrameCmd(states, Cmd, iAdp, iAdo, iDataLength, stComment, iInputsOffs, iOutputOffs);
            cmd.Cnt = iCnt;
            cmd.CntSpecified = true;
            return cmd;
        }

        /// <summary>
        /// Logical-address variant. It stores the single 32-bit address as one Items entry tagged
        /// Addr instead of the Adp and Ado pair.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> states, EtherCATExportXML.ECatCommands Cmd,
           UInt32  uiAddr, Int32 iDataLength, string stComment, int iInputsOffs, int iOutputOffs)
        {
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd();
            cmd.Cmd = (Int32)Cmd;

            cmd.State = new EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState[states.Count];
            for (int i = 0; i < states.Count; i++)
            {
                cmd.State[i] = EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.INIT;
                cmd.State[i] = states[i];
            }

            cmd.Comment = stComment;
            cmd.Item = iDataLength;
            cmd.InputOffs = iInputsOffs;
            cmd.OutputOffs = iOutputOffs;
            cmd.Items = new Int32[1];
            // The unsigned address is cast to Int32 to fit the Items array, so the bit pattern is
            // kept for the XML value.
            cmd.Items[0] = (Int32)uiAddr;
            cmd.ItemsElementName = new EtherCATConfigClass.ItemsChoiceType2[1];
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType2.Addr;
            cmd.ItemsElementName[0] = EtherCATConfigClass.ItemsChoiceType2.Addr;
            return cmd;
        }

        /// <summary>
        /// Logical-address variant with a count and optional copy descriptions. A null or empty
        /// copy list leaves CopyInfos unset.
        /// </summary>
        private EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd FillCycleFrameCmd(List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> states, EtherCATExportXML.ECatCommands Cmd,
          UInt32 uiAddr, Int32 iDataLength, string stComment, Int32 iCnt, int iInputsOffs, int iOutputOffs, List<EthercatCopyInfo> liCopyInfos)
        {
            EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd = FillCycleFrameCmd(states, Cmd, uiAddr, iDataLength, stComment, iInputsOffs, iOutputOffs);
            cmd.Cnt = iCnt;
            cmd.CntSpecified = true;
            if (liCopyInfos != null && liCopyInfos.Count > 0)
            {
                cmd.CopyInfos = new EtherCATConfigClass.CopyInfosTypeCopyInfo[liCopyInfos.Count];
                for (int i = 0; i < liCopyInfos.Count; i++)
                {
                    cmd.CopyInfos[i] = new EtherCATConfigClass.CopyInfosTypeCopyInfo();
                    // BitSize is passed through as given, while both offsets are converted from
                    // bytes to bits. For example, uiSrcOffset 2 and uiDstOffset 5 become "16" and
                    // "40".
                    cmd.CopyInfos[i].BitSize = liCopyInfos[i].uiBitSize.ToString();
                    cmd.CopyInfos[i].DstBitOffs = (liCopyInfos[i].uiDstOffset * 8).ToString();
                    cmd.CopyInfos[i].SrcBitOffs = (liCopyInfos[i].uiSrcOffset * 8).ToString();
                }
            }
                   
            return cmd;
        }

        /// <summary>
        /// Packs a command into the first frame that still has room, or opens a new frame when none
        /// fits. Commands within a frame keep the order in which they were added.
        /// </summary>
        private void AddCyclicCmd(PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd command, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frames)
        {
            bool bFrameFound = false;
            EtherCATConfigClass.EtherCATConfigConfigCyclicFrame currentframe = null;
            foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrame frame in frames)
            {
                // Each existing command is counted as its data length plus 12 bytes of overhead.
                // For example, commands of 10 and 20 bytes give 22 + 32 = 54.
                int count = 0;
                foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd in frame.Cmd)
                {
                    count += (int)cmd.Item;
                    count += 12;
                }

                // Checks whether the new command plus its own 12 bytes of overhead stays strictly
                // below the packet size limit. In the 54-byte example, a 30-byte command needs 54
                // + 30 + 12 = 96 to be below the limit.
                if (count + (int)command.Item + 12 < ECAT_MAX_PACKET_SIZE)
                {
                    bFrameFound = true;
                    currentframe = frame;
                    break;
                }
            }
            // A new frame starts with no Cmd array. It is added to the list before it is filled,
            // so it takes the next slot in frame order.
            if (!bFrameFound)
            {
                currentframe = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigCyclicFrame();
                frames.Add(currentframe);
            }

            if (currentframe != null)
            {
                List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd> frameCmds = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd>();

		        // Handles the new frame, whose Cmd array is still null. For existing frames, the
		        // current commands are copied first so the new one goes at the end.
		        if (currentframe.Cmd != null)
                {
                    foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd fr in currentframe.Cmd)
		            {
			            frameCmds.Add(fr);
		            }
                }

                frameCmds.Add(command);

                // Replaces the frame's array with a new one that is one element longer, because
                // arrays cannot grow in place.
                currentframe.Cmd = new EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd[frameCmds.Count];
                int count = 0;
                
                foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd fr in frameCmds)
                {
                    currentframe.Cmd[count++] = fr;
                }
            }
        }

        #endregion


        /// <summary>
        /// Check if Menu should be enabled or disabled.
        /// It checks only for conditions for sending messages per I/O task.
        /// All other conditions:
        /// - Master found, 
        /// - Not building master or slave
        /// are already checked outside this function.
        /// </summary>
        /// <param name="master"></param>
        /// <returns></returns>
        internal bool CheckMenuEnable(IDeviceObject master)
        {
            // Refreshes all master setting fields from the current host parameters before any of
            // the flags below are tested.
            GetMasterSettings(master);

            // The menu is disabled only when cycle times are used, are not taken from parameters,
            // and messages per task are on, and the host's IO application has no task mappings.
            // Every other combination returns true.
            if(_bUseCycleTimes)
            {
                // check task connection
                if(_bCycleTimesInParams == false && _bMessagesPerTask == true)
                {                    
                    // get Task connection
                    IMetaObjectStub host = ETCNotification.GetHostStub(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid);
                    // Walks from the master to its host device, then to the host driver's IO
                    // application, and finally to that application's task mappings. A null or
                    // missing result at any step returns false.
                    if(host != null)
                    {
                        IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle,host.ObjectGuid);

                         IDeviceObject10 hostdevice = metaobject.Object as IDeviceObject10;
                         if (hostdevice != null && hostdevice.DriverInfo as IDriverInfo2 != null)
                         {
                             Guid io = (hostdevice.DriverInfo as IDriverInfo2).IoApplication;
                             // The IO application guid from the driver info must refer to an
                             // object that exists in the same project before its task mappings are
                             // asked for.
                             if (APEnvironment.ObjectMgr.ExistsObject(host.ProjectHandle, io))
                             {
                                 if (hostdevice.GetTaskMappings(io) != null)
                                 {
                                     return true;
                                 }
                             }
                         }
                    }
                    return false;
                }
                    return true;
                   
            }
            return true;
        }

        private void GetMasterSettings(IDeviceObject master)
        {
            // Read first and kept even when master is null. All the other settings are taken only
            // from a non-null master.
            _bIncludeFillBitsInENI = EtherCATAdaption.IncludeFillBitsInENI;
         
            if (master != null)
            {
                #region Collect DataElements from Masters Hostparameters
                // Reset once per master, so any connector with a qualifying configuration version
                // turns the new MDP layout on.
                _bNewMDPConfig = false;
                // Every connector is scanned, so when several connectors carry the same parameter,
                // the last one wins. A parameter that no connector has leaves the field with the
                // value from an earlier call.
                foreach (IConnector connector in master.Connectors)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                    {
                        Int32 iConfigMode;
                        // Any nonzero integer turns auto configuration on. Text that does not
                        // parse yields 0 from TryParse and turns it off.
                        Int32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG)).Value, out iConfigMode);
                        _bAutoConfig = iConfigMode == 0 ? false : true;
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USELRW))
                    {
                        // A failed bool.TryParse writes false into the field, so text that is not
                        // exactly true or false clears the flag instead of leaving it unchanged.
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USELRW)).Value, out _bMasterUseLRW);
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENIIGNOREMANUALADDRESS))
                    {
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENIIGNOREMANUALADDRESS)).Value, out _bIgnoreManualAdress);
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE))
                    {
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLETASKMESSAGE)).Value, out _bMessagesPerTask);
                    }


                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
                    {
                        Int64.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME)).Value, out _lMasterCycleTime);
                    }

                    // Auto configuration was set earlier in this same connector pass, so the image
                    // start addresses are read only when it is off at that point.
                    if (!_bAutoConfig)
                    {
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEOUTADR))
                        {
                            UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEOUTADR)).Value, out _uiImageOutStartAddress);
                        }

                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PIMAGEINADR))
                        {
                            UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_PIMAGEINADR)).Value, out _uiImageInStartAddress);
                        }
                    }

                    // Zero is also the result of a value that does not parse, since
                    // UInt32.TryParse writes 0 when it fails.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING))
                    {
                        UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCWINDOWMONITORING)).Value, out _uiSyncWindowMonitoring);
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_USECYCLETIMES))
                    {
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_USECYCLETIMES)).Value, out _bUseCycleTimes);
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIMESINPARAMETERS))
                    {
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIMESINPARAMETERS)).Value, out _bCycleTimesInParams);
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENABLESYNCUNITS))
                    {
                        bool.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENABLESYNCUNITS)).Value, out _bUseSyncUnits);
                    }

                    // Only a positive sync mode sets the external sync flag. A zero or unparsable
                    // mode leaves the flag as it was, because the flag is never cleared here.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SYNCMODE))
                    {
                        UInt32 iSyncMode = 0;
                        UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SYNCMODE)).Value, out iSyncMode);
                        if (iSyncMode > 0)
                        {


                            _bExternalSyncMode = true;
                        }
                    }
                    // Reset for each connector. Because the version is parsed as a plain decimal
                    // UInt32, text that does not parse sets nothing.
                    UInt32 uiMasterConfigVersion = 0;
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CONFIGVERSION))
                    {
                        if (UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CONFIGVERSION)).Value, out uiMasterConfigVersion))
                        {
                            // Any single connector whose version is at or above this threshold
                            // turns the new MDP layout on for the whole master, and later
                            // connectors cannot turn it off again.
                            if (uiMasterConfigVersion >= 0x03050B00u)
                            {
                                _bNewMDPConfig = true;
                            }
                        }
                    }
                }

                #endregion
            }
        }
    }
}
