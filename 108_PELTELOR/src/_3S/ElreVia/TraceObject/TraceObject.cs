using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia._PlotLib;

namespace PELTELOR.ElreVia.TraceObject
{
	#region information
	/// <summary>
	/// Summary description for Trace.
	/// </summary>
	[TypeGuid("{F7AA3620-8073-4c91-B6EC-86ED9EB60303}")]
	[StorageVersion("3.3.0.0")]
	public class TraceObject :
		GenericObject2,
		ITraceObject7,
		ITraceObject2,
		ITraceObjectFactory,
		ILanguageModelProvider,
		ILanguageModelProviderBuildPropertiesControl,
		IOnlineApplicationObject2,
		IMemorySettingsProvider,
		IOnlineApplicationObject4,
		IFindReplace
	{
		/// <summary>
		/// Static reference that keeps the watcher made in the static constructor alive for as long
		/// as the type is loaded; no instance member reads it.
		/// </summary>
		private static TraceObjectEventWatcher s_oeHook = null;

		#region ctor

		/// <summary>
		/// Runs once, before the first TraceObject is created or any static member is used, so the
		/// watcher exists before any instance does.
		/// </summary>
		static TraceObject()
		{
			s_oeHook = new TraceObjectEventWatcher();
		}

		#endregion // ctor

		#region fields
		
		/// <summary>
		/// Legacy configuration tables, filled only by deserialising old storage through the
		/// TraceDataConfig and TraceOutputConfig properties. AfterDeserialize converts their
		/// numbered keys into trace records and then clears both, so they are empty on every later
		/// save.
		/// </summary>
		protected Hashtable m_hashTraceDataConfig = new Hashtable();
		protected Hashtable m_hashTraceOutputConfig = new Hashtable();

		/// <summary>
		/// Id of the generated state function block (TRACE_FB or TraceState). It is also the pou-id
		/// that the standard FB_Exit method is attached to. UpdateGuids renews it only when called
		/// with bVisuOnly false.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("AppGuid")]
		[StorageVersion("3.3.0.0")]
		protected Guid m_guidTraceFB = Guid.NewGuid();

		/// <summary>
		/// Id of the __SPECIAL__DOWNLOAD__POU written for the standard trace program; the
		/// visualisation variant takes its download POU id from GetVisuGuid instead.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("DownloadGuid")]
		[StorageVersion("3.3.0.0")]
		protected Guid m_guidDownloadPOU = Guid.NewGuid();

		/// <summary>
		/// Id of the FB_Exit method that CreateExitMethod writes for the standard trace;
		/// visualisation exit methods get their ids from GetVisuGuid.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("ExitGuid")]
		[StorageVersion("3.3.0.0")]
		protected Guid m_guidExitMethod = Guid.NewGuid();

		/// <summary>
		/// Created in the constructor. AfterDeserialize copies legacy settings into it and casts it
		/// to the concrete TraceSettings to set bOverrideRTSBufferSize, so assigning another
		/// ITraceSettings implementation makes that conversion throw.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("TraceSettings")]
		[StorageVersion("3.3.0.0")]
		private ITraceSettings _tsSettings;

		/// <summary>
		/// Legacy list of records that AfterDeserialize reads only as a fallback and then empties;
		/// the public RecordList property neither returns nor sets it.
		/// </summary>
		[Obsolete("DO NOT USE")]
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("RecordList")]
		[StorageVersion("3.3.0.0")]
		private ITraceRecordList _trlRecords;

		/// <summary>
		/// The one record the generated code traces. Almost every code generator reads it directly
		/// and casts it to ITraceRecord3, so it is expected never to be null while code is
		/// generated.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("Record")]
		[StorageVersion("3.3.2.0")]
		[StorageIgnorable()]
		private ITraceRecord _trRecord;

		/// <summary>
		/// Maps the names of generated visualisation POUs and methods to their ids. It is
		/// serialised with the object, so a name looked up through GetVisuGuid keeps the same GUID
		/// across builds and saves.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.New)]
		[DefaultSerialization("VisuCodeGuids")]
		[StorageVersion("3.3.0.0")]
		protected Hashtable m_htVisuGuids = new Hashtable();

		/// <summary>
		/// True only while PutApplicationModel runs; GetLanguageModel writes the standard trace
		/// program only when it sees this flag.
		/// </summary>
		private bool _bPutApplicationModel = false;

		protected ArrayList m_alTracePOUsAnsFBs;

		/// <summary>
		/// Set through the MetaObject property. GetLanguageModel, GenerateCode, the trigger
		/// helpers, ApplicationGuid and the application-name properties read it without a null
		/// check, so it has to be set before any of them is called.
		/// </summary>
		private IMetaObject _metaObject = null;

		#endregion // fields

		#region ctor
		/// <summary>
		/// A new object starts with target-specific trace settings (the false argument) and a
		/// single empty record named "Trace".
		/// </summary>
		public TraceObject()
		{
			// AfterDeserialize relies on this instance being a TraceSettings, because it casts it
			// to that class.
			_tsSettings = new TraceSettings(false); //TargetSpecific
			_trRecord = new TraceRecord("Trace");
		}
		#endregion // ctor

		#region properties

		/// <summary>
		/// Exposes the legacy data table under the serialisation name TraceDataConfig so that old
		/// storage can be read into it; it stays empty once AfterDeserialize has run.
		/// </summary>
		[DefaultSerialization("TraceDataConfig")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		public System.Collections.Hashtable TraceDataConfig
		{
			set{ m_hashTraceDataConfig = value; }
			get{ return m_hashTraceDataConfig;}
		}

		/// <summary>
		/// Legacy output table, read under the name TraceOutputConfig. It holds settings for the
		/// whole trace, settings for each numbered record and old plot data, and AfterDeserialize
		/// clears it after conversion.
		/// </summary>
		[DefaultSerialization("TraceOutputConfig")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		public System.Collections.Hashtable TraceOutputConfig
		{
			set { m_hashTraceOutputConfig = value; }
			get { return m_hashTraceOutputConfig;}
		}

		public ITraceSettings TraceSettings
		{
			get { return _tsSettings; }
			set { _tsSettings = value; }
		}

		/// <summary>
		/// Always reads as null and ignores assignments; the legacy list stays in the private
		/// _trlRecords field until AfterDeserialize empties it.
		/// </summary>
		[Obsolete("DO NOT USE")]
		public ITraceRecordList RecordList
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// One record that monitors these VariableList,
		/// </summary>
		public ITraceRecord Record
		{
			get { return _trRecord; }
			// Together with the MetaObject setter this links owner information whichever of the
			// two is assigned last; records that are not the concrete TraceRecord class are stored
			// without it.
			set
			{
				_trRecord = value;
				if ((_trRecord != null) && (_trRecord is TraceRecord) &&
					(_metaObject != null))
				{
					((TraceRecord)_trRecord).SetOwnerInformation(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				}
			}
		}

		/// <summary>
		/// Builds a detached record that carries this object's project handle and GUID when the
		/// meta object is known; the record is not attached to this object.
		/// </summary>
		public ITraceRecord CreateTraceRecord()
		{
			TraceRecord tr = new TraceRecord();
			if (_metaObject != null)
				tr.SetOwnerInformation(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			return tr;
		}

		/// <summary>
		/// Each call gives a variable with a fresh GUID; CreateTraceMgrVariable returns the same
		/// kind of object, because TraceVariable serves both interfaces.
		/// </summary>
		public ITraceVariable CreateTraceVariable()
		{
			return new TraceVariable(Guid.NewGuid());
		}

		public ITraceMgrVariable CreateTraceMgrVariable()
		{
			return CreateTraceVariable();
		}

		/// <summary>
		/// Unlike CreateTraceRecord, the packet gets new trigger and condition info objects before
		/// it is returned, so callers can fill them in directly.
		/// </summary>
		public ITraceMgrPacket CreateTraceMgrPacket()
		{
			TraceRecord tr = new TraceRecord();

			tr.tmiTrigger = new TraceMgrInfo();
			tr.tmiCondition = new TraceMgrInfo();

			if (_metaObject != null)
				tr.SetOwnerInformation(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

			return tr;
		}

		public ITraceMgrInfo CreateTraceMgrVariableInfo()
		{
			return new TraceMgrInfo();
		}

		/// <summary>
		/// A new helper is created on every call; nothing is cached here.
		/// </summary>
		public ITraceTypeHelper GetTypeHelper()
		{
			return new TraceTypeHelper();
		}

		/// <summary>
		/// Folds stored data into _trRecord. First, if either legacy table has entries, numbered
		/// keys become TraceRecord objects and variables. Otherwise the legacy _trlRecords list is
		/// used. Each record is then reset and its old plot axis normalised. The first record
		/// becomes _trRecord, later records only give it their variables, and finally old plot
		/// tables become Appearance and YAxisSettings values.
		/// </summary>
		public override void AfterDeserialize()
		{
			// A record's position in this list equals its legacy record number, which the "Trace
			// Variable DrawSpace i" keys refer to.
			List<ITraceRecord> recordsList = new List<ITraceRecord>();
			// Convert old style contents to new ones
			if(m_hashTraceDataConfig.Count != 0 || m_hashTraceOutputConfig.Count != 0)
			{
				if(m_hashTraceOutputConfig.Contains("Trace Timer Duration"))
				{
					// Hashtable values are boxed, so each cast must name the exact stored type: an
					// int here, and later bool, string or float. A mismatch throws
					// InvalidCastException.
					_tsSettings.nRefreshDuration = (int)m_hashTraceOutputConfig["Trace Timer Duration"];
				}
				if(m_hashTraceOutputConfig.Contains("Trace AutoSave FileName"))
				{
					_tsSettings.stAutoSaveFileName = (string)m_hashTraceOutputConfig["Trace AutoSave FileName"];						
				}
				if(m_hashTraceOutputConfig.Contains("Trace AutoSave MaxSize"))
				{
					// The stored value is a boxed ulong. It has to be unboxed as ulong before
					// narrowing to uint, because unboxing straight to uint would throw
					// InvalidCastException.
					_tsSettings.uiBufferPerVariable = (uint)(ulong)m_hashTraceOutputConfig["Trace AutoSave MaxSize"];
				}
				if(m_hashTraceOutputConfig.Contains("Horizontal Order"))
				{
					_tsSettings.bHorizontalOrder= (bool) m_hashTraceOutputConfig["Horizontal Order"];
				}

                // Decides how variables are placed further down: with legacy records present, each
                // variable joins the record named by its DrawSpace key; without them, each
                // variable gets a record of its own.
                bool bRecordExists = m_hashTraceOutputConfig.Contains("Trace NumberOfRecords");

                if(bRecordExists)
				{
					int iNumberOfRecords = (int)m_hashTraceOutputConfig["Trace NumberOfRecords"];
					// Every per-record key ends in the record index; for example, the task of the
					// third record is stored under "Trace Record Task 2". A missing key leaves the
					// TraceRecord default in place.
					for(int i=0; i < iNumberOfRecords; i++)  
					{
                        // Added before its fields are filled so that its list position stays equal
                        // to i even though the remaining keys are optional.
                        TraceRecord tr = new TraceRecord();
                        recordsList.Add(tr);

						if(m_hashTraceOutputConfig.Contains("Trace Record Trigger " + i))
						{
							tr.stTriggerVariable = (string)m_hashTraceOutputConfig["Trace Record Trigger " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record Trigger Edge " + i))
						{
							// The edge is stored as a boxed int. It is unboxed as int and narrowed
							// through byte, so only the low eight bits reach the TriggerEdge
							// value.
							tr.teTriggerEdge  = (TriggerEdge)(byte)(int)m_hashTraceOutputConfig["Trace Record Trigger Edge " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record HistoryTime " + i))
						{
							tr.uiBufferEntries = (uint)(int)m_hashTraceOutputConfig["Trace Record HistoryTime " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record AfterTrigger " + i))
						{
							tr.byTriggerPosition = (byte)(int)m_hashTraceOutputConfig["Trace Record AfterTrigger " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record CycleToHit " + i))
						{
							tr.uiEveryNCycles  = (uint)(int)m_hashTraceOutputConfig["Trace Record CycleToHit " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record Trigger Level " + i))
						{
							tr.stTriggerLevel  = (string)m_hashTraceOutputConfig["Trace Record Trigger Level " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record Task " + i))
						{
							tr.stTaskName  = (string)m_hashTraceOutputConfig["Trace Record Task " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record GuidPOU " + i))
						{
							// The GUID is stored as text; malformed text makes the Guid
							// constructor throw FormatException, which aborts the whole
							// conversion.
							tr.guidPOU  = new Guid((string)m_hashTraceOutputConfig["Trace Record GuidPOU " + i]);
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record Comment " + i))
						{
							tr.stComment  = (string)m_hashTraceOutputConfig["Trace Record Comment " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record Record Condition " + i))
						{
							tr.stCondition  = (string)m_hashTraceOutputConfig["Trace Record Record Condition " + i];
						}
						if(m_hashTraceOutputConfig.Contains("Trace Record GenerateVisuCode " + i))
						{
							tr.bGenerateVisuCode  = (bool)m_hashTraceOutputConfig["Trace Record GenerateVisuCode " + i];
						}

						//old plot data
						PlotLib plot = new PlotLib(m_hashTraceOutputConfig, i);
						tr.stRecordName = plot.AppearanceName;

						// convert
						plot.WriteToHashtable(tr.htPlotLib, 0);
					}
				}

				// Variables are read after all records exist, because a variable's DrawSpace key
				// refers to a record by index.
				if(m_hashTraceDataConfig.Contains("Trace NumberOfVariables"))
				{
					int iNumberOfVariables = (int)m_hashTraceDataConfig["Trace NumberOfVariables"];
					for(int i=0; i < iNumberOfVariables; i++)  
					{
						//create a variable object.
						TraceVariable trVariable = new TraceVariable();

						// Every variable attribute is optional in the same way as the record keys:
						// a missing "Trace Variable ... i" key leaves the TraceVariable default.
						if(m_hashTraceDataConfig.Contains("Trace Variable Name " + i))
						{
							trVariable.stVariableName = (string)m_hashTraceDataConfig["Trace Variable Name "+ i];						
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphColor " + i))
						{
							trVariable.nGraphColor = (int)m_hashTraceDataConfig["Trace Variable GraphColor " + i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphName " + i))
						{
							trVariable.stGraphName = (string)m_hashTraceDataConfig["Trace Variable GraphName "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphType " + i))
						{
							trVariable.nGraphType = (int)m_hashTraceDataConfig["Trace Variable GraphType "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphMaxWarning " + i))
						{
							trVariable.fMaxWarningArea = (float)m_hashTraceDataConfig["Trace Variable GraphMaxWarning "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphMinWarning " + i))
						{
							trVariable.fMinWarningArea = (float)m_hashTraceDataConfig["Trace Variable GraphMinWarning "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphMaxColor " + i))
						{
							trVariable.nMaxColor = (int)m_hashTraceDataConfig["Trace Variable GraphMaxColor "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphMinColor " + i))
						{
							trVariable.nMinColor = (int)m_hashTraceDataConfig["Trace Variable GraphMinColor " + i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphActivateMaxWarning " + i))
						{
							trVariable.bActivateMaxWarning = (bool)m_hashTraceDataConfig["Trace Variable GraphActivateMaxWarning "+ i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable GraphActivateMinWarning " + i))
						{
							trVariable.bActivateMinWarning = (bool)m_hashTraceDataConfig["Trace Variable GraphActivateMinWarning " + i];
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable Guid " + i))
						{
							trVariable.guid = new Guid((string)m_hashTraceDataConfig["Trace Variable Guid " + i]);
						}

						if(m_hashTraceDataConfig.Contains("Trace Variable Axis " + i))
						{
							trVariable.nYAxis  = (int)m_hashTraceDataConfig["Trace Variable Axis " + i];
						}

						// The DrawSpace value is used as an index into recordsList. A value
						// outside 0..recordsList.Count-1 throws ArgumentOutOfRangeException.
						if(bRecordExists && m_hashTraceDataConfig.Contains("Trace Variable DrawSpace " + i))
						{
							int whichList = (int)m_hashTraceDataConfig["Trace Variable DrawSpace " + i];

							recordsList[whichList].VariableList.Add(trVariable);
						}
						else  
						{
							//Create a record
							TraceRecord newRecord = new TraceRecord();

							//old settings
							newRecord.stRecordName = "Standard_" + i;
							if(m_hashTraceDataConfig.Contains("Trace Variable GraphName " + i))
							{
								newRecord.stRecordName = (string)m_hashTraceDataConfig["Trace Variable GraphName "+ i];
							}
						
							if(m_hashTraceDataConfig.Contains("Trace Variable HistoryTime " + i))
							{
								newRecord.uiBufferEntries = (uint)(int)m_hashTraceDataConfig["Trace Variable HistoryTime " + i];
							}
			
							if(m_hashTraceDataConfig.Contains("Trace Variable Trigger " + i))
							{
								newRecord.stTriggerVariable = (string)m_hashTraceDataConfig["Trace Variable Trigger " + i];
							}
							if(m_hashTraceDataConfig.Contains("Trace Variable Trigger Edge " + i))
							{
								newRecord.teTriggerEdge  = (TriggerEdge)(byte)(int)m_hashTraceDataConfig["Trace Variable Trigger Edge " + i];
							}
							if(m_hashTraceDataConfig.Contains("Trace Variable Trigger Level " + i))
							{
								newRecord.stTriggerLevel = (string)m_hashTraceDataConfig["Trace Variable Trigger Level " + i];
							}
			
							if(m_hashTraceDataConfig.Contains("Trace Variable Task " + i))
							{
								newRecord.stTaskName  = (string)m_hashTraceDataConfig["Trace Variable Task " + i];
							}
							if(m_hashTraceDataConfig.Contains("Trace Variable AfterTrigger " + i))
							{
								newRecord.byTriggerPosition = (byte)(int)m_hashTraceDataConfig["Trace Variable AfterTrigger " + i];
							}
							if(m_hashTraceDataConfig.Contains("Trace Variable CycleToHit " + i))
							{
								newRecord.uiEveryNCycles  = (uint)(int)m_hashTraceDataConfig["Trace Variable CycleToHit " + i];
							}
			
							if(m_hashTraceDataConfig.Contains("Trace Variable GuidPOU " + i))
							{
								newRecord.guidPOU  = new Guid((string)m_hashTraceDataConfig["Trace Variable GuidPOU " + i]);
							}

							newRecord.VariableList.Add(trVariable);

                            // If old plot data exists for index i, it sets the record's name,
                            // visibility and selection in place of the values set above.
                            if (m_hashTraceOutputConfig.Contains("DrawingSpace Name " + i))
                            {
                                PlotLib plot = new PlotLib(m_hashTraceOutputConfig, i);
                                newRecord.stRecordName = plot.AppearanceName;
                                plot.WriteToHashtable(newRecord.htPlotLib, 0);
                                newRecord.bVisible = plot.VisibleEx;
                                newRecord.bSelected = plot.Selected;
							}

                            recordsList.Add(newRecord);

							// A legacy export marker switches on a one-time fix-up. Graph type 0
							// hides the record and becomes type 1, and any other type makes the
							// record visible. The marker is removed at once, so only the first
							// variable that reaches this branch is adjusted.
							if(m_hashTraceDataConfig.Contains("ElreVia 2.3 export"))
							{
								if(trVariable.nGraphType == 0)
								{
									newRecord.bVisible= false;
									trVariable.nGraphType = 1;
								}
								else
								{
									newRecord.bVisible= true;
								}
								m_hashTraceDataConfig.Remove("ElreVia 2.3 export");
							}
						}
					}
				}

				// Emptying both tables keeps this conversion from running again on the next load,
				// because the block above runs only while either table has entries.
				m_hashTraceDataConfig.Clear();
				m_hashTraceOutputConfig.Clear();
			}
			// Records kept in the legacy list are taken only when the table conversion produced
			// none; the list is emptied in either case.
			if(_trlRecords != null)
			{
				// we prefer the stored trace data
				if(recordsList.Count == 0)
				{
					foreach(ITraceRecord record in _trlRecords)
					{
						recordsList.Add(record);
					}
				}
				_trlRecords.Clear();
			}

			// convert to _trRecord
			for(int i=0; i < recordsList.Count; i++)
			{
                ITraceRecord record = recordsList[i];
                record.bSelected = false;
                record.bVisible = true;
                if (record.htPlotLib != null && record.htPlotLib.Count > 0)
                {
                    PlotLib plot = new PlotLib(record.htPlotLib, 0);
                    AxisSystemInterface[] axes = plot.GetAxis();
                    // Removes the axis at index 1 when there is more than one. The axes array was
                    // read before the removal, so axes[0] still refers to the first axis.
                    if (axes.Length > 1)
                    {
                        plot.RemoveAxis(1);
                    }
                    // The first axis gets direction (+1, -1) and position (-1, 1). In nPaintArrow,
                    // the 2 bit is set and the 4 and 8 bits are cleared; for example 13 becomes
                    // 15, then 11, then 3.
                    AxisSystemConfigClass
                        conf0 = axes[0].GetProperties();
                    conf0.pDirection.X = +1;
                    conf0.pDirection.Y = -1;
                    conf0.nPaintArrow |= 2;
                    conf0.nPaintArrow &= ~4;
                    conf0.nPaintArrow &= ~8;
                    conf0.pPosition.X = -1;
                    conf0.pPosition.Y =  1;
                    // The adjusted plot is written into a new table that replaces the record's
                    // htPlotLib, so the old table is not changed in place.
                    Hashtable htPlotLib = new Hashtable();
                    plot.WriteToHashtable(htPlotLib, 0);
                    record.htPlotLib = htPlotLib;
                }

				// The first record becomes the only record. Its cast to TraceRecord requires that
				// concrete class, which also holds for records taken from the legacy list.
				if(i == 0)
				{
					_trRecord = record;
					((TraceRecord)_trRecord).UpdatePostTriggerSamples();
					((TraceSettings)this.TraceSettings).bOverrideRTSBufferSize = true; // a lot of extra memory could be already reserved in the converted trace settings
				}
				else
				{
					// Records after the first give up only their variables, so their trigger,
					// task, condition and buffer settings are lost. Each variable must be a
					// TraceVariable, or the foreach cast throws.
					foreach(TraceVariable var in record.Variables)
					{
						_trRecord.VariableList.Add(var);
					}
				}
			}

            // If no plot data remains, for example when there was nothing to convert, this step is
            // skipped. Otherwise the table becomes an Appearance value and is cleared, so the
            // conversion happens only once.
            if (_trRecord.htPlotLib != null && _trRecord.htPlotLib.Count > 0)
            {
                ((ITraceRecord4)_trRecord).Appearance = Legacy.htPlotLib2AppearanceSettings(_trRecord.htPlotLib);
                _trRecord.htPlotLib.Clear();
                // do it analogous for its variables
                foreach (TraceVariable var in _trRecord.Variables)
                {
                    if (var.htPlotLib != null && var.htPlotLib.Count > 0)
                    {
                        // Variables get Y-axis settings from their own plot tables; the false
                        // argument keeps logarithmic scales off, and the table is cleared
                        // afterwards.
                        var.YAxisSettings = Legacy.htPLotLib2AxisSettings(var.htPlotLib, false); // no logarithmic scales allowed from before
                        var.htPlotLib.Clear();
                    }
                }
            }
        }

        #endregion // properties

        /// <summary>
        /// Reads through the Record property, so visualisation code generation follows the record's
        /// bGenerateVisuCode flag.
        /// </summary>
        public bool HasVisuRecords { get { return Record.bGenerateVisuCode; } }

        /// <summary>
        /// While PutLanguageModel runs, _bPutApplicationModel is true, so a GetLanguageModel call
        /// made during it also writes the standard trace program. The finally block resets the flag
        /// even when the call throws.
        /// </summary>
        public void PutApplicationModel()
        {
            try
            {
                _bPutApplicationModel = true;

                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true); // force because we invoke for the root object here

            }
            finally
            {
                _bPutApplicationModel = false;
            }
        }

		#region methods

		/// <summary>
		/// Returns "" in several cases: the object has no parent; the root device uses a trace
		/// manager and the compiler is at least 3.5.10; the parent is not an application; the PLC
		/// logic cannot be found; or the application has no task configuration. Otherwise it
		/// returns a language-model-list XML string. Any exception is reported through Debug.Fail
		/// and also gives "".
		/// </summary>
		public string GetLanguageModel()
		{
			try
			{
				if (_metaObject.ParentObjectGuid == Guid.Empty)
					return string.Empty;
                // A root device with a trace manager, on compiler 3.5.10 or later, needs no code
                // from this object at all.
                IDeviceObject rootDevice = TargetInfo.FindRootDevice(_metaObject);
                if (rootDevice != null && TargetInfo.Get(rootDevice).bTraceManager && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)10, 0))
                { // for RTE with TraceManager there is no need for additional aplication model -> empty output
                    return "";
                }

				ITaskConfigObject configTask = null;

				Guid guidDeviceID = Guid.Empty;
				Guid guidAppID = Guid.Empty;
				string stPLCName = "";
				string stPLCApplicationName = "";

				// Only a parent whose stub type is an application continues. For any other parent,
				// configTask stays null and the method returns "" a few lines below.
				IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				IMetaObject metaObject = null;
				IPlcLogicObject plcLogic = null;
				if (typeof(IApplicationObject).IsAssignableFrom(parentStub.ObjectType))
				{
                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                    if (metaObject != null)
                    {
                        // The application's own parent has to be a PLC logic object; it supplies
                        // the device GUID and the device name used in the generated XML.
                        IMetaObject plcLink = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                        if (plcLink != null)
                            plcLogic = plcLink.Object as IPlcLogicObject;
                    }

					if (plcLogic == null)
						return string.Empty;

					guidDeviceID = plcLogic.MetaObject.ObjectGuid;
					guidAppID = metaObject.ObjectGuid;
					stPLCApplicationName = metaObject.Name;
					stPLCName = plcLogic.DeviceName;
					// The first task-configuration child of the application is taken, and its task
					// list is later searched by the record's task name.
					foreach (Guid guidSubObject in metaObject.SubObjectGuids)
					{
						if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guidSubObject).ObjectType))
						{
							configTask = (ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidSubObject).Object;
							break;
						}
					}
				}

				if (configTask == null)
					return "";

				// The string writer collects the XML so that it can be returned as a string;
				// nothing is written to a file.
				StringWriter strwriter = new StringWriter();
				XmlWriter xmlwriter = new XmlTextWriter(strwriter);

				xmlwriter.WriteStartElement("language-model-list");

				// The standard program is written only during PutApplicationModel, while
				// visualisation code is written whenever the record asks for it. In other calls a
				// record without visualisation code gives a list that holds only the external
				// function declarations.
				if (_bPutApplicationModel)
                {
                    GenerateCode(xmlwriter, guidDeviceID, guidAppID, stPLCName, stPLCApplicationName, configTask, false);
                    
				}
                if(HasVisuRecords)
                    GenerateCode(xmlwriter, guidDeviceID, guidAppID, stPLCName, stPLCApplicationName, configTask, true);

                // Always appended last, so SysTimeGetMs and SysTimeRtcGet are declared whatever
                // else the list contains.
                AddExternalLinkedFunctions(xmlwriter, guidDeviceID, guidAppID);

				xmlwriter.WriteEndElement();

				return strwriter.ToString();
			}
			catch (Exception ex)
			{
                Debug.Fail("GetLanguageModel:" + ex.Message);
				return "";
			}

		} // GetLanguageModel

        /// <summary>
        /// Writes one language-model element. For the standard trace it holds an application
        /// element, the state FB, the cyclic program, a download POU that registers the program in
        /// a task slot, and an FB_Exit method. The program is built in a separate writer and
        /// inserted after the FB. For visualisation code, the derived trace-manager FB with its
        /// methods takes the place of the state FB and exit method.
        /// </summary>
        private void GenerateCode(XmlWriter xmlwriter, Guid guidDeviceID, Guid guidAppID, string stDeviceName, 
            string stAppName, ITaskConfigObject TaskConfig, bool bGenerateVisuCode)
        {
            xmlwriter.WriteStartElement("language-model");

            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

            // Visualisation code is compiled into the parent application, while the standard trace
            // uses its own GUID as a child application. Its application element names the parent
            // application, and its memory settings come from this object's UpdateMemorySettings.
            if (bGenerateVisuCode)
                xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(guidAppID));
            else
            {
                xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));
                xmlwriter.WriteStartElement("application");
                // Dots are removed from the full application name, so "App.__Trace1" becomes
                // "App__Trace1".
                xmlwriter.WriteAttributeString("application", ApplicationName.Replace(".", ""));
                xmlwriter.WriteAttributeString("plclogic", stDeviceName);
                xmlwriter.WriteAttributeString("parent-application-id", XmlConvert.ToString(guidAppID)); // RTE: parent-application hast to be the correct one
                xmlwriter.WriteAttributeString("memory-settings-provider-id", XmlConvert.ToString(_metaObject.ObjectGuid));

                xmlwriter.WriteEndElement();
            }

            string appName = this.MetaObject.Name;

            ITraceRecord tr = _trRecord;

            Guid guidTask = Guid.Empty;
            // The task is matched by name. If no task matches, guidTask stays Guid.Empty, and
            // GetDownloadPOUBody then emits a task error instead of the slot registration.
            foreach (ITaskObject task in TaskConfig.Tasks)
            {
                if (task.Name == tr.stTaskName)
                {
                    guidTask = task.MetaObject.ObjectGuid;
                    break;
                }
            }

            PreparePouCreation ppc = new PreparePouCreation();
            // A trace named "Trace1" on task "MainTask" gives the program "Trace1_MainTask" with
            // the record's guidPOU. A visualisation record "Rec" gives "Trace1_Rec_VISU" (or
            // "_Visu" before 3.4), with an id from GetVisuGuid.
            string programName = appName + "_" + tr.stTaskName;
            Guid programID = tr.guidPOU;

            if (bGenerateVisuCode)
            {
                string visuName = tr.stRecordName;
                programName = appName + "_" + visuName;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                    programName = programName + "_VISU";
                else
                    programName = programName + "_Visu";

                programID = GetVisuGuid(programName);
            }

            StringWriter strwriterPOUs = new StringWriter();
            XmlWriter xmlwriterPOUs = new XmlTextWriter(strwriterPOUs);

            xmlwriterPOUs.WriteStartElement("pou");

            xmlwriterPOUs.WriteAttributeString("name", programName);
            // The slot numbers 44000 and 45000 must match the slot numbers used in the register
            // call of GetDownloadPOUBody and the unregister call of GetExitMethodBody.
            xmlwriterPOUs.WriteAttributeString("slot", XmlConvert.ToString(bGenerateVisuCode ? 44000 : 45000));
            xmlwriterPOUs.WriteAttributeString("task-id", XmlConvert.ToString(guidTask));
            xmlwriterPOUs.WriteAttributeString("id", XmlConvert.ToString(programID));

            ppc.guidTask = guidTask;
            ppc.taskName = tr.stTaskName;
            ppc.guidPOU = tr.guidPOU;

            ppc.stringwriter = strwriterPOUs;
            ppc.xmlwriter = xmlwriterPOUs;
            ppc.name = programName;

            // The state FB is written straight into the main writer, so it comes before the
            // program text, which is held back in strwriterPOUs until later.
            if (!bGenerateVisuCode)
            {
                // create attached pou and fb at the beginning
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                    CreateXmlForFb_v3410(xmlwriter);
                else
                    CreateXmlForFb(xmlwriter);
            }

            StringBuilder sbItf = new StringBuilder();
            StringBuilder sbBody = new StringBuilder();

            string sOne = 1.ToString();

            // Both program variants get the pou_flag attribute. Only the standard program is
            // hidden, while the visualisation program gets the two data-source attributes.
            string sPouFlagAttribute = "{attribute 'pou_flag' := '" + sOne + "'}\r\n";
            string sHideAttribute = "{attribute 'hide'}\r\n";

            // attributes are different for standard trace program or visu trace program
            string sAllowVisuProgramAccessAttribute = "{attribute 'DataSource' := 'readwrite'}\r\n";
            string sOriginalDataSource = "{attribute 'OriginalDataSourceType' := 'duplicate'}\r\n";
            
            sbItf.Append(sPouFlagAttribute);
            if (!bGenerateVisuCode)
                sbItf.Append(sHideAttribute);
            else
            {
                sbItf.Append(sAllowVisuProgramAccessAttribute);
                sbItf.Append(sOriginalDataSource);
            }

            sbItf.Append(MessageGuidPragma);
            sbBody.Append("<![CDATA[" + MessageGuidPragma + "{implicit on}");

            // The interface opens the CDATA section and the PROGRAM header here; the chosen helper
            // appends the VAR sections, and the section is closed when the interface element is
            // written.
            sbItf.Append("<![CDATA["+ "{implicit on}" + " PROGRAM " + ppc.name);
            if(!bGenerateVisuCode)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                    CreateXmlForStandardTracePOU_v3410(sbItf, sbBody);
                else
                    CreateXmlForStandardTracePOU(sbItf, sbBody);
            }
            else   // create pou with record
                CreateXmlForExtendedTracePOU(sbItf, sbBody, ppc.name + "_FB");

            sbBody.Append(" " + "{implicit off}");

            // interface
            ppc.xmlwriter.WriteStartElement("interface");
            sbItf.Append("]]>");
            ppc.xmlwriter.WriteRaw(sbItf.ToString());
            ppc.xmlwriter.WriteEndElement();

            // body
            ppc.xmlwriter.WriteStartElement("body");
            sbBody.Append("]]>");
            ppc.xmlwriter.WriteRaw(sbBody.ToString());
            ppc.xmlwriter.WriteEndElement();

            // Closes the pou element that was opened in ppc.xmlwriter; only after this is the
            // separate writer's text complete.
            ppc.xmlwriter.WriteEndElement();

            // The visualisation FB goes into the main writer before the raw program text, just as
            // the state FB does for the standard trace.
            if (bGenerateVisuCode)
            {
                // create attached it at the beginning
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                    CreateXmlForExtendedTraceFB_v3410(xmlwriter, ppc, stAppName);
                else
                    CreateXmlForExtendedTraceFB(xmlwriter, ppc, stAppName);
            }

            xmlwriter.WriteRaw(strwriterPOUs.ToString());

            //attach download pou
            string name = "__SPECIAL__DOWNLOAD__POU";
            Guid programIDDownload = m_guidDownloadPOU;
            if (bGenerateVisuCode)
            {
                name = name + "_" + appName + "_VISU";
                programIDDownload = GetVisuGuid(name);
            }


            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(programIDDownload));
            xmlwriter.WriteAttributeString("name", name);
            xmlwriter.WriteAttributeString("download_slot", XmlConvert.ToString(123));

            bool bAddOnlineChangeSlot = true;
            if (bGenerateVisuCode)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) ||
                   (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
                    bAddOnlineChangeSlot = false;
            }
            if (bAddOnlineChangeSlot)
                xmlwriter.WriteAttributeString("online_change_slot", XmlConvert.ToString(123));

            string interfaceCode = GetDownloadPOUInterface(name);
            bool bError;
            // bError is set only when no task was found; in that case the exit method is left out,
            // because nothing could have been registered.
            string bodyCode = GetDownloadPOUBody(stAppName, ppc, out bError, stAppName, bGenerateVisuCode);
                        
            xmlwriter.WriteElementString("interface", interfaceCode);
            xmlwriter.WriteElementString("body", bodyCode);

            xmlwriter.WriteEndElement();

            // write exit method to TraceFB
            if (!bError && !bGenerateVisuCode)
            {
                CreateExitMethod(xmlwriter, m_guidTraceFB, m_guidExitMethod, ppc, stAppName, bGenerateVisuCode);
            }

            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an FB_Exit method attached to the FB whose GUID is guidFB. Its body unregisters
        /// the same task, name and slot that the download POU registered, so the values in ppc must
        /// be the same ones.
        /// </summary>
        private void CreateExitMethod(XmlWriter xmlwriter, Guid guidFB, Guid guidExit, PreparePouCreation ppc, string stAppName, bool bGenerateVisuCode)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidExit));
            xmlwriter.WriteAttributeString("pou-id", XmlConvert.ToString(guidFB));
            xmlwriter.WriteAttributeString("name", "FB_Exit");

            string interfaceCode = GetExitMethodInterface();
            string bodyCode = GetExitMethodBody(stAppName, ppc, stAppName, bGenerateVisuCode);

            xmlwriter.WriteElementString("interface", interfaceCode);
            xmlwriter.WriteElementString("body", bodyCode);

            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Declares SysTimeGetMs and SysTimeRtcGet as external functions with fixed ids, in two
        /// separate language-model elements under this object's application id. The generated
        /// TraceState and TRACE_FB bodies and the trigger-time code call these functions.
        /// </summary>
        private void AddExternalLinkedFunctions(XmlWriter xmlwriter, Guid guidDeviceID, Guid guidAppID)
        {
            xmlwriter.WriteStartElement("language-model");

            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));

            xmlwriter.WriteStartElement("pou");

            xmlwriter.WriteAttributeString("id", "04281EE4-F557-4802-AB56-33B1F6CA7CBA");
            xmlwriter.WriteAttributeString("name", "SysTimeGetMS");
            xmlwriter.WriteAttributeString("external", "true");

            string interfaceCode = "{implicit on}\r\n      \t\t\t\t    {attribute 'signature_flag' := '4294967296'}\r\n" +
                                    "\t\t\t\t\t\tFUNCTION SysTimeGetMs : UDINT\r\n" +
                                    "\t\t\t\t\t\tVAR\r\n" +
                                    "\t\t\t\t\t\tEND_VAR\r\n" +
                                    "\t\t\t\t\t\t{implicit off}";

            xmlwriter.WriteElementString("interface", interfaceCode);
            
            xmlwriter.WriteEndElement();
            
            xmlwriter.WriteEndElement();


            

            xmlwriter.WriteStartElement("language-model");

            xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(guidDeviceID));
            xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));

            xmlwriter.WriteStartElement("pou");

            xmlwriter.WriteAttributeString("id", "AB31079B-7BE5-4fa4-A46A-DC37CDD70162");
            xmlwriter.WriteAttributeString("name", "SysTimeRtcGet");
            xmlwriter.WriteAttributeString("external", "true");

            interfaceCode =  "{attribute 'signature_flag' := '4294967296'}\r\n" +
							 "\t\t\tFUNCTION SysTimeRtcGet : DWORD\r\n" +
							 "\t\t\tVAR_IN_OUT\r\n" +
							 "\t\t\t\tpResult : UDINT;\r\n" +
							 "\t\t\tEND_VAR\r\n" +
							 "\t\t\tVAR\r\n" +
							 "\t\t\tEND_VAR";

            xmlwriter.WriteElementString("interface", interfaceCode);

            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Returns the GUID stored for stName, or creates, stores and returns a new one. The first
        /// lookup of a name fixes its id for as long as the object keeps m_htVisuGuids.
        /// </summary>
        private Guid GetVisuGuid(string stName)
        {
            Guid guid;
            if (m_htVisuGuids.Contains(stName))
            {
                guid = (Guid)m_htVisuGuids[stName];
            }
            else
            {
                guid = Guid.NewGuid();
                m_htVisuGuids.Add(stName, guid);
            }
            return guid;
        }

        #region code generation

        /// <summary>
        /// Legacy trigger generator. It declares a BOOL flag named stPrefix + stTrigger +
        /// stUniqueName that starts FALSE. With an enabled edge, it adds body code that latches the
        /// flag on that edge and remembers the last value in an "old" variable. It returns the flag
        /// name, or "" when the trigger expression cannot be resolved, and callers treat "" as an
        /// invalid trigger.
        /// </summary>
        private string AddTriggerCode(StringBuilder sbItf, StringBuilder sbBody, string stPrefix, string stUniqueName, string stTrigger, string stOldTrigger, string stTriggerName, ITraceRecord tr)
        {
            // The Trigger position marker makes compile errors in the following lines point at the
            // record's trigger field.
            sbItf.Append("{p " + ((int)InputPosition.Trigger) + "}");
            sbBody.Append("{p " + ((int)InputPosition.Trigger) + "}");

            // With prefix "", stTrigger "TRIGGER_" and unique name "x_100_0", the flag is
            // TRIGGER_x_100_0 and its old value is Old_x_100_0.
            string triggerIdentifier = stPrefix + stTrigger + stUniqueName;
            sbItf.Append(triggerIdentifier + ": BOOL := FALSE;");

            // if variable name has been deleted, skip it
            if (tr.teTriggerEdge == TriggerEdge.None || 
                tr.stTriggerVariable.Length == 0 ||
                (tr.tfTriggerFlags & TriggerFlags.UseTrigger) == 0)
                return triggerIdentifier;

            IECExprInfo info = TOU.GetIECExprInfo(tr.stTriggerVariable, _metaObject.ParentObjectGuid);
            if (info == null)
                return string.Empty;

            // A non-BOOL trigger without a level, and without an override name, cannot be
            // compared, so the flag is returned without any code to set it.
            if (!info.IsBitAccess && info.Type.Class != TypeClass.BOOL && tr.stTriggerLevel == string.Empty && string.IsNullOrEmpty(stTriggerName))
                return triggerIdentifier;

            // Opens the latch block: once the flag is TRUE the edge test is skipped. This IF is
            // closed by the END_IF written just before the old value is updated.
            sbBody.Append("IF NOT " + triggerIdentifier + " THEN ");

            // An override name (the visualisation FB passes m_bTrigger) replaces the trigger
            // expression; otherwise a property with a monitoring alias is read through that alias.
            string stTriggerVariableName = tr.stTriggerVariable;
            if (!string.IsNullOrEmpty(stTriggerName))
                stTriggerVariableName = stTriggerName;
            else if (info.IsProperty && info.PropertyMonitor != string.Empty)
                     stTriggerVariableName = info.PropertyMonitor;

            string stOldTriggerVarName;
            // For a BOOL or bit trigger, the old value starts at the variable's initial value when
            // one is known, so a variable that starts TRUE does not show a rising edge in the
            // first cycle.
            if ((info.Type.Class == TypeClass.BOOL) || (info.IsBitAccess))
            {
                stOldTriggerVarName = stPrefix + stOldTrigger + stUniqueName;
                if (info.Var != null && info.Var.Initial != null)
                {
                    sbItf.Append(stOldTriggerVarName + ": BOOL := " + info.Var.Initial.ToString() + ";");
                }
                else
                {
                    sbItf.Append(stOldTriggerVarName + ": BOOL := FALSE;");
                }
                
                switch (tr.teTriggerEdge)
                {
                    case TriggerEdge.Rising:
                        sbBody.Append("IF (NOT " + stOldTriggerVarName + " AND " + stTriggerVariableName + ") THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Falling:
                        sbBody.Append("IF (" + stOldTriggerVarName + " AND NOT " + stTriggerVariableName + ") THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Changing:
                        sbBody.Append("IF (" + stOldTriggerVarName + " <> " + stTriggerVariableName + ") THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                }
            }
            else
            {
                stOldTriggerVarName = stPrefix + stOldTrigger + stUniqueName;
                // For an analog trigger, the old value is declared with the type class name and
                // starts at 0. With level 10, a rising edge fires when the value goes from 8 to
                // 12, but not when it goes from 10 to 12.
                sbItf.Append(stOldTriggerVarName + ": " + info.Type.Class.ToString() + ":= 0;");

                switch (tr.teTriggerEdge)
                {
                    case TriggerEdge.Rising:
                        sbBody.Append("IF (" + stOldTriggerVarName + " < " + tr.stTriggerLevel + " AND " + stTriggerVariableName + " >= " + tr.stTriggerLevel + ") THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Falling:
                        sbBody.Append("IF (" + stOldTriggerVarName + " > " + tr.stTriggerLevel + " AND " + stTriggerVariableName + " <= " + tr.stTriggerLevel + ") THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                    case TriggerEdge.Changing:
                        sbBody.Append("IF ((" + stOldTriggerVarName + " < " + tr.stTriggerLevel + " AND " + stTriggerVariableName + " >= " + tr.stTriggerLevel + ") ");
                        sbBody.Append(" OR (" + stOldTriggerVarName + " > " + tr.stTriggerLevel + " AND " + stTriggerVariableName + " <= " + tr.stTriggerLevel + ")) THEN ");
                        sbBody.Append(triggerIdentifier + " := TRUE; ");
                        sbBody.Append("END_IF ");
                        break;
                }
            }
            sbBody.Append("END_IF ");

            // Written after the latch block is closed, so the old value is updated in every cycle,
            // including cycles after the trigger has fired.
            sbBody.Append(stOldTriggerVarName + " := " + stTriggerVariableName + "; ");

            return triggerIdentifier;
        }

        private void AddTriggerCode_v3410(StringBuilder sbVar, StringBuilder sbVarTemp, StringBuilder sbBody, ITraceRecord tr, out bool bUseTrigger)
        {
            bUseTrigger = true;
            if (tr.teTriggerEdge == TriggerEdge.None || 
                tr.stTriggerVariable.Trim() == string.Empty ||
                (tr.tfTriggerFlags & TriggerFlags.UseTrigger) == 0)
            {
                bUseTrigger = false;
                return;
            }

            IECExprInfo info = TOU.GetIECExprInfo(tr.stTriggerVariable, _metaObject.ParentObjectGuid);

            // Pointers, references and expressions without a resolved variable are rejected, as
            // are properties with bit access and non-BOOL triggers without a level; each case
            // reports its message at the Trigger position.
            if (info == null || info.Var==null || info.Type is IPointerType || info.Type is IReferenceType)
            {
                string s = string.Format(Strings.InvalidTriggerVariable, tr.stTriggerVariable);
                sbVar.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbVar.Append("{error '" + s + "'}\r\n");
                return;
            }
            else if (info.IsProperty && info.IsBitAccess)
            {
                string s = string.Format(Strings.InvalidTriggerVariablePropAndBit, tr.stTriggerVariable);
                sbVar.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbVar.Append("{error '" + s + "'}\r\n");
                return;
            }
            else if (!info.IsBitAccess && info.Type.Class != TypeClass.BOOL && tr.stTriggerLevel.Trim() == string.Empty)
            {
                string s = Strings.TriggerLevelRequired;
                sbVar.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbVar.Append("{error '" + s + "'}\r\n");
                return;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) &&
                TOU.ContainsPointerDeref(tr.stTriggerVariable))
            {
                sbVar.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.TriggerIsPointerDeRef);
            }
            
            // A bit access counts as a BOOL trigger. Otherwise the trigger's own type name
            // declares TRIGGER_VAL_OLD, which stays in VAR across cycles, and the temporaries
            // TRIGGER_VAL and TRIGGER_LVL, which are rebuilt every cycle.
            bool bBoolTrigger = info.Type.Class == TypeClass.BOOL || info.IsBitAccess;
            string stDatatypeOfTrigger = bBoolTrigger ? "BOOL" : info.Type.ToString();
            
            sbVar.Append("  TRIGGER_VAL_OLD  : " + stDatatypeOfTrigger + ";\r\n");
            sbVarTemp.Append("  TRIGGER_VAL : " + stDatatypeOfTrigger + ";\r\n");
            if(!bBoolTrigger)
            {
                sbVarTemp.Append("  TRIGGER_LVL : " + stDatatypeOfTrigger + ";\r\n");
            }

            string stTriggerVariableName = tr.stTriggerVariable;
            // A property with a monitoring alias is read through the alias, just as in the legacy
            // generator.
            if (info.IsProperty && info.PropertyMonitor != string.Empty)
                stTriggerVariableName = info.PropertyMonitor;
            
            sbBody.Append("{p " + ((int)InputPosition.Trigger) + "}");
            sbBody.Append(CreateTriggerCode(stTriggerVariableName, tr.stTriggerLevel, tr.teTriggerEdge, bBoolTrigger, true));
        }

        private static string CreateTriggerCode(string stTriggerName, string stTriggerLevel, TriggerEdge tedge, bool bBoolTrigger, bool bUseTemporaries)
        {
            StringBuilder sbTriggerBody = new StringBuilder();
            sbTriggerBody.Append("IF NOT m_bTriggerFired THEN\r\n");
            if (bUseTemporaries) // prolog
                sbTriggerBody.Append("  TRIGGER_VAL := " + stTriggerName + ";\r\n");

            sbTriggerBody.Append("  IF (m_state.iState > 0) THEN\r\n");
            
            string stTriggerCond = null;
            string stTriggerVarName = bUseTemporaries ? "TRIGGER_VAL" : stTriggerName;
            string stTriggerLevelVarName = bUseTemporaries ? "TRIGGER_LVL" : stTriggerLevel;
            if (bBoolTrigger)
            {
                stTriggerCond = CreatTriggerCondBool(stTriggerVarName, stTriggerLevelVarName, tedge);
            }
            else
            {
                if (!bBoolTrigger & bUseTemporaries)
                    sbTriggerBody.Append("  TRIGGER_LVL := " + stTriggerLevel + ";\r\n");

                stTriggerCond = CreateTriggerCondAnalog(stTriggerVarName, stTriggerLevelVarName, tedge);
            }

            sbTriggerBody.Append("IF (" + stTriggerCond + ") THEN\r\n");
            sbTriggerBody.Append("  m_bTriggerFired  := TRUE;\r\n");
            sbTriggerBody.Append("END_IF\r\n");
            sbTriggerBody.Append("END_IF\r\n");
                        
            // The old value takes the current value in every cycle before the latch, so the next
            // cycle compares against it and an edge spread over two cycles is seen.
            sbTriggerBody.AppendFormat("TRIGGER_VAL_OLD := {0};\r\n", bUseTemporaries ? "TRIGGER_VAL" : stTriggerVarName); // code epilogue
            sbTriggerBody.Append("END_IF\r\n");
            return sbTriggerBody.ToString();
        }
        /// <summary>
        /// Writes a level-crossing condition. For a rising edge with level 10 it gives
        /// "TRIGGER_VAL_OLD &lt; (10) AND (TRIGGER_VAL) &gt;= (10)". The brackets keep compound
        /// expressions such as a+b together. Both callers filter out TriggerEdge.None, so the null
        /// result is not reached through them.
        /// </summary>
        private static string CreateTriggerCondAnalog(string stTriggerVar, string stTriggerLvl, TriggerEdge tedge)
        {
            // level crossing
            string stCondFormat = null;
            switch (tedge)
            {
                case TriggerEdge.Rising:
                    stCondFormat = "TRIGGER_VAL_OLD < ({1}) AND ({0}) >= ({1})";
                    break;
                case TriggerEdge.Falling:
                    stCondFormat = "TRIGGER_VAL_OLD > ({1}) AND ({0}) <= ({1})";
                    break;
                case TriggerEdge.Changing:
                    stCondFormat = "(TRIGGER_VAL_OLD < ({1}) AND ({0}) >= ({1})) OR\r\n    (TRIGGER_VAL_OLD > ({1}) AND ({0}) <= ({1}))";
                    break;
            }
            if (stCondFormat == null)
                return null;

            return string.Format(stCondFormat, stTriggerVar, stTriggerLvl);
        }
        /// <summary>
        /// Writes the edge condition for a BOOL trigger; the level argument is ignored. A rising
        /// edge gives "NOT TRIGGER_VAL_OLD AND (x)", and Changing fires on any difference from the
        /// previous value.
        /// </summary>
        private static string CreatTriggerCondBool(string stTriggerVar, string stTriggerLvl, TriggerEdge tedge)
        {
            string stCondFormat = null;
            switch (tedge)
            {
                case TriggerEdge.Rising:
                    stCondFormat = "NOT TRIGGER_VAL_OLD AND ({0})";
                    break;
                case TriggerEdge.Falling:
                    stCondFormat = "TRIGGER_VAL_OLD AND NOT ({0})";
                    break;
                case TriggerEdge.Changing:
                    stCondFormat = "TRIGGER_VAL_OLD  <> ({0})";
                    break;
            }
            if (stCondFormat == null)
                return null;

            return string.Format(stCondFormat, stTriggerVar);
        }

        /// <summary>
        /// The doubled braces come out as single braces after string.Format, so "Dl" gives
        /// "{implicit on} PROGRAM Dl {implicit off}".
        /// </summary>
        private string GetDownloadPOUInterface(string stPouName)
        {
            return string.Format("{{implicit on}} PROGRAM {0} {{implicit off}}", stPouName);
            }

        /// <summary>
        /// Body of the download POU. It registers the trace program as a function pointer in the
        /// task slot: slot 45000 under the parent application name for the standard trace, or slot
        /// 44000 under the literal application name for visualisation code. If no task was found,
        /// it emits an error at the Task position and sets bError.
        /// </summary>
        private string GetDownloadPOUBody(string stApplicationName, PreparePouCreation ppc, out bool bError, string stAppName, bool bGenerateVisuCode)
        {
            bError = false;
            StringBuilder sbBody = new StringBuilder();

            sbBody.Append("{implicit on}\r\n");
            sbBody.Append(MessageGuidPragma);

            if (ppc.guidTask == Guid.Empty)
            {
                sbBody.Append("{p " + ((int)InputPosition.Task) + "}\r\n");
                string msg = string.Format(Strings.TaskNotDefined_1, _trRecord.stRecordName);
                sbBody.Append("{error '" + msg + "'}\r\n");
                bError = true;
            }
            else
            {
                if (!bGenerateVisuCode)
                    sbBody.AppendFormat("__sys__register__slot__pou(stTaskName := '{0}', stApplicationName := __ApplicationName.__ParentApplicationName, nSlotNumber := 45000, dwFunctionPointer := ADR({1}));\r\n",
                                        ppc.taskName, ppc.name);
                else
                    sbBody.AppendFormat("__sys__register__slot__pou(stTaskName := '{0}', stApplicationName := '{1}', nSlotNumber := 44000, dwFunctionPointer := ADR({2}));\r\n",
                                        ppc.taskName, stAppName, ppc.name);

            }

            sbBody.Append("{implicit off}\r\n");

            return sbBody.ToString();
        }

        /// <summary>
        /// Interface of the FB_Exit method that CreateExitMethod attaches; it declares a BOOL
        /// return value and the bInCopyCode input.
        /// </summary>
        private string GetExitMethodInterface()
        { 
            return "{implicit on} \r\n" +
                   "            METHOD FB_Exit : BOOL \r\n" +
                   "            VAR_INPUT\r\n" +
                            "                bInCopyCode : BOOL;\r\n" +
                            "            END_VAR\r\n" +
                            "            {implicit off}";
        }

        /// <summary>
        /// Mirrors GetDownloadPOUBody with the unregister call, using the same task, application
        /// expression, slot and program address. Any change to the registration has to be made in
        /// both places.
        /// </summary>
        private string GetExitMethodBody(string stApplicationName, PreparePouCreation ppc, string stAppName, bool bGenerateVisuCode)
        {
            StringBuilder sbBody = new StringBuilder();

            sbBody.Append("{implicit on}\r\n");
            sbBody.Append(MessageGuidPragma);

            if (!bGenerateVisuCode)
                sbBody.AppendFormat("__sys__unregister__slot__pou(stTaskName := '{0}', stApplicationName := __ApplicationName.__ParentApplicationName, nSlotNumber := 45000, dwFunctionPointer := ADR({1}));\r\n",
                                    ppc.taskName, ppc.name);
            else
                if (ppc.name.Equals(ppc.name))
                    sbBody.AppendFormat("__sys__unregister__slot__pou(stTaskName := '{0}', stApplicationName := '{1}', nSlotNumber := 44000, dwFunctionPointer := ADR({2}));\r\n",
                                        ppc.taskName, stAppName, ppc.name);
            sbBody.Append("{implicit off}\r\n");

            return sbBody.ToString();
        }

        // create a list entry for each  variable when using old trace engine
        private void CreateXmlForStandardTracePOU(StringBuilder sbItf, StringBuilder sbBody)
        {
            // Legacy standard program, used before compiler 3.4.1. Each variable gets its own
            // TRACE_FB instance with its own TIMESTAMPS and VALUES arrays and its own trigger
            // flag; its position markers use (index + 1) * 100, so the third variable's name
            // marker is 300 + Name.
            ITypeInfo2 ti = (ITypeInfo2)APEnvironment.LanguageModelMgr.TypeInfo;

            sbItf.Append(" VAR\r\n__bBitAccess: BOOL;");

            ITraceRecord3 tr = (ITraceRecord3)_trRecord;
            for (int nVariable = 0; nVariable < tr.VariableList.Count; nVariable++)
            {
                // we create a unique UINT value for each PROGRAM variable.
                // Variable value sections begin:
                // 100, 200, 300, whithin each program.
                ITraceVariable tv = tr.VariableList[nVariable];
                int iuiProgramCounter = (nVariable + 1) * 100;

                // Starts as __LAZY, but an unresolved variable only reports an error and is
                // skipped, so the generated declarations always use the resolved type.
                string stDataType = "__LAZY";
                // The size check uses at least the size of UDINT, because the timestamp array
                // holds UDINT values of the same length.
                int maxSize = ti.GetSize(TypeClass.UDINT, null);
                IECExprInfo info = TOU.GetIECExprInfo(tv.stVariableName, _metaObject.ParentObjectGuid);
                if (info != null)
                {
                    stDataType = info.Type.ToString();
                    maxSize = Math.Max(ti.GetSize(info.Type.Class, null), maxSize);
                }
                else
                {
                    string s = Strings.InvalidTraceVariable;
                    s = string.Format(s, tv.stVariableName);
                    sbItf.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n"); // ensure the error marker is displayed
                    sbItf.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}\r\n");
                    sbItf.Append("{error '" + s + "'}\r\n");
                    continue;
                }
                
                string stUnique = UniqueIECIdentifier(tv.stVariableName, tr.uiBufferEntries, nVariable);

                // FUB instantiation
                sbItf.Append("{p " + (iuiProgramCounter + (int)InputPosition.Declare) + "}");
                sbItf.Append("INST_" + stUnique + ":TRACE_FB;");
                // Flags buffers larger than 32767 bytes; for example, 10000 entries of a 4-byte
                // type (40000 bytes) produce the error, placed at offset 5 of the variable's
                // position block.
                if ((long)tr.uiBufferEntries * maxSize > (long)short.MaxValue)
                {
                    sbItf.Append("{p " + (iuiProgramCounter+5) + "}\r\n");
                    string s = Strings.BufferSizeTooBig;
                    s = string.Format(s, tv.stVariableName);
                    sbItf.Append("{error '" + s + "'}\r\n");
                }

                // each variable section has also a second and a third local variable
                // TIMESTAMPS, VALUES
                sbItf.Append("TIMESTAMPS_" + stUnique + ":ARRAY[0.." + (tr.uiBufferEntries - 1) + "] OF UDINT;");
                sbItf.Append("VALUES_" + stUnique + ":ARRAY[0.." + (tr.uiBufferEntries - 1) + "] OF " + stDataType + ";");

                // The variable's unique name gives each TRACE_FB instance its own trigger flag. An
                // empty result reports an invalid trigger and stops the loop, so no code is
                // written for the remaining variables.
                string stTrigger = AddTriggerCode(sbItf, sbBody, "", stUnique, "TRIGGER_", "Old_", "", tr);
                if (string.IsNullOrEmpty(stTrigger))
                {
                    sbItf.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                    string s = Strings.InvalidTriggerVariable;
                    s = string.Format(s, tr.stTriggerVariable);
                    sbItf.Append("{error '" + s + "'}\r\n");
                    break;
                }

                // A record condition wraps each FB call on its own, so the instance is not called
                // in cycles where the condition is FALSE.
                if (tr.stCondition != string.Empty)
                {
                    sbBody.Append("{p " + ((int)InputPosition.RecordCondition) + "}");
                    sbBody.Append("IF (" + tr.stCondition + ") THEN \r\n");
                }

                string stTraceVariableName = tv.stVariableName;
                // A bit-access expression is copied into the shared __bBitAccess BOOL, and that
                // variable's address is passed in its place.
                if (info.IsBitAccess)
                {
                    sbBody.AppendFormat("__bBitAccess := {0};", tv.stVariableName);
                    stTraceVariableName = "__bBitAccess";
                }
                else if(info.IsProperty)
                {
                    // A property is traced through its monitoring alias when one exists; otherwise
                    // a temporary of the property's type is declared and filled each cycle, and
                    // its address is passed.
                    if (info.PropertyMonitor != string.Empty)
                        stTraceVariableName = info.PropertyMonitor;
                    else
                    {
                        string stTmpVarName = "tmp_" + stUnique;
                        sbItf.AppendFormat("{0}: {1};\r\n", stTmpVarName, info.Type.ToString());

                        sbBody.AppendFormat("{0} := {1};\r\n", stTmpVarName, stTraceVariableName);
                        stTraceVariableName = stTmpVarName;
                    }
                    
                }

                // Each argument gets its own position marker, so an error in the call points at
                // the matching field of this variable.
                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}");
                sbBody.Append("INST_" + stUnique + "(");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}");
                sbBody.Append("VARIABLE := ADR(" + stTraceVariableName + "),");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Values) + "}");
                sbBody.Append("VALUES := ADR(VALUES_" + stUnique + "),");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}");
                sbBody.Append("TYPESIZE := INT_TO_DWORD(SIZEOF(" + stTraceVariableName + ")),");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.BufferSize) + "}");
                sbBody.Append("BUFFERSIZE := " + tr.uiBufferEntries + ",");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.ValuesAfterTrigger) + "}");
                sbBody.Append("VALUESAFTERTRIGGER := " + ((ITraceRecord3)tr).uiPostTriggerSamples + ",");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Timestamps) + "}");
                sbBody.Append("TIMESTAMPS := ADR(TIMESTAMPS_" + stUnique + "),");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Trigger) + "}");
                sbBody.Append("TRIGGER := " + stTrigger + ",");

                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.CycleToLeave) + "}");
                sbBody.Append("CYCLETOLEAVE := " + tr.uiEveryNCycles + ");");
                
                // end of the IF
                if (tr.stCondition != string.Empty)
                    sbBody.Append("END_IF");
            }

            sbItf.Append(" END_VAR ");
        } // CreateXmlForStandardTracePOU

        /// <summary>
        /// Standard program for compiler 3.4.1 and later. A single TraceState instance runs the
        /// sampling for all variables, with one shared timeStamps array and one VALUES array per
        /// variable. In the body come the trigger code, then the guard IFs, then the m_state call,
        /// then the trigger time, and finally, when bRecord is set, one assignment per variable
        /// into slot nSample.
        /// </summary>
        private void CreateXmlForStandardTracePOU_v3410(StringBuilder sbItf, StringBuilder sbBody)
        {
            ITraceRecord3 tr = (ITraceRecord3)_trRecord;

            StringBuilder sbVar = new StringBuilder(), sbVarTemp = new StringBuilder();
            ITypeInfo2 ti = (ITypeInfo2)APEnvironment.LanguageModelMgr.TypeInfo;

            sbVar.Append("  {p " + ((int)InputPosition.Declare) + "}\r\n");
            sbVar.Append("  m_state : TraceState;\r\n");
            sbVar.Append("  timeStamps : ARRAY[0.." + (tr.uiBufferEntries - 1) + "] OF UDINT;\r\n");
            
            sbVar.Append("  m_bTriggerFired  : BOOL := FALSE;\r\n");
            sbVar.Append("  TRIGGERDATE      : DATE_AND_TIME;\r\n");
            sbVar.Append("  TRIGGERTIMESTAMP : UDINT;\r\n");

            // create local statics, temporaries and the trigger code:
            bool bUseTrigger;
            // Trigger code comes before m_state is called, so the m_bTriggerFired value computed
            // in this cycle reaches the state block in the same cycle.
            AddTriggerCode_v3410(sbVar, sbVarTemp, sbBody, tr, out bUseTrigger);
            // TraceState sets iState to 3 once the samples after the trigger are taken, so this
            // block stops all recording after that.
            sbBody.Append("IF (m_state.iState <> 3) THEN\r\n"); // still running
            sbBody.Append("{p " + ((int)InputPosition.RecordCondition) + "}\r\n");
            if(tr.stCondition.Trim() != string.Empty && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) &&
                TOU.ContainsPointerDeref(tr.stCondition))
            {
                sbBody.AppendFormat("{{error '{0}'}}\r\n", Strings.RecordConditionContainsPointerDeRef);
            }

            List<string> conds = TOU.GetRecordGuards(tr.stCondition, tr.VariableList, new Version("3.5.1.0"));
            foreach (string cond in conds)
            {
                sbBody.Append("IF " + cond + " THEN\r\n");
            }

            uint uiPostTriggerSamples = tr.uiPostTriggerSamples;
            sbBody.Append("{p " + ((int)InputPosition.BufferSize) + "}\r\n");
            sbBody.Append("m_state(nBufferSize := " + tr.uiBufferEntries + ",\r\n");
            sbBody.Append("{p " + ((int)InputPosition.ValuesAfterTrigger) + "}\r\n");
            sbBody.Append("      nSamplesAfterTrigger := " + uiPostTriggerSamples + ",\r\n");
            sbBody.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
            sbBody.Append("      bTrigger := m_bTriggerFired,\r\n");
            sbBody.Append("{p " + ((int)InputPosition.CycleToLeave) + "}\r\n");
            sbBody.Append("      nCycleGap := " + tr.uiEveryNCycles + ");\r\n");

            // Trigger time and date are saved only in the cycle where TraceState reports the
            // trigger event; RESULT is a temporary passed by reference to SysTimeRtcGet.
            if(bUseTrigger)
            {
                sbVarTemp.Append("  RESULT      : UDINT := 0;\r\n");
                sbBody.Append("IF m_state.bTriggerEvent THEN\r\n");
                sbBody.Append("  TRIGGERTIMESTAMP := m_state.udiTimeStamp;\r\n");
                sbBody.Append("  TRIGGERDATE      := DWORD_TO_DT(SysTimeRtcGet(RESULT));\r\n");
                sbBody.Append("END_IF\r\n");
            }

            sbBody.Append("IF m_state.bRecord THEN\r\n");
            // The shared timestamp is written at the same index as every variable's value, so
            // index k of every array belongs to one sample.
            sbBody.Append("  timeStamps[m_state.nSample] := m_state.udiTimeStamp;\r\n");

            for (int nVariable = 0; nVariable < tr.VariableList.Count; nVariable++)
            {
                // we create a unique UINT value for each PROGRAM variable.
                // Variable value sections begin:
                // 100, 200, 300, whithin each program.
                ITraceVariable tv = tr.VariableList[nVariable];
                int iuiProgramCounter = (nVariable + 1) * 100;

                IECExprInfo info = TOU.GetIECExprInfo(tv.stVariableName, _metaObject.ParentObjectGuid);
                if (info == null || info.Var==null || info.Type is IPointerType || info.Type is IReferenceType)
                {
                    string s = string.Format(Strings.InvalidTraceVariable, tv.stVariableName);
                    sbVar.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n"); // ensure the error marker is displayed
                    sbVar.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}\r\n");
                    sbVar.Append("{error '" + s + "'}\r\n");
                    continue;
                }
                if(info.IsProperty && info.IsBitAccess)
                {
                    string s = string.Format(Strings.InvalidTraceVariablePropAndBit, tv.stVariableName);
                    sbVar.Append("{messageguid '" + MetaObject.ObjectGuid.ToString() + "'}\r\n"); // ensure the error marker is displayed
                    sbVar.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}\r\n");
                    sbVar.Append("{error '" + s + "'}\r\n");
                    continue;
                }

                string stDataType = info.Type.ToString();
                string stUnique = UniqueIECIdentifier(tv.stVariableName, tr.uiBufferEntries, nVariable);
                string stValuesSampleBuffer = "VALUES_" + stUnique;

                sbVar.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}\r\n");
                sbVar.Append(stValuesSampleBuffer + 
                             " : ARRAY[0.." + (tr.uiBufferEntries - 1) + "] OF " + 
                             stDataType + ";\r\n");

                // Same 32767-byte limit as the legacy generator, taken from the larger of the
                // variable's type size and the UDINT size.
                int maxSize = Math.Max(ti.GetSize(info.Type.Class, null), ti.GetSize(TypeClass.UDINT, null));
                if ((long)tr.uiBufferEntries * maxSize > (long)short.MaxValue)
                {
                    sbVar.Append("{p " + (iuiProgramCounter + 5) + "}\r\n"); // mark error in RecordList, buffer size
                    string s = Strings.BufferSizeTooBig;
                    s = string.Format(s, tv.stVariableName);
                    sbVar.Append("{error '" + s + "'}\r\n");
                }


                sbBody.Append("{p " + (iuiProgramCounter + (int)InputPosition.Name) + "}\r\n"); // set debugger cursor to sample data buffer name
                // The value is stored by plain assignment, not through ADR, so properties and bit
                // accesses need no helper variable here.
                sbBody.Append("  " + stValuesSampleBuffer +
                              "[m_state.nSample] := " + tv.stVariableName + ";\r\n");
            }
            sbBody.Append("END_IF\r\n");

            foreach (string cond in conds)
            {
                sbBody.Append("END_IF\r\n");
            }

            // don't forget to close the IF (iState <> 3)-block
            sbBody.Append("END_IF\r\n");

            // sbVar always holds the declarations made at the start, so a VAR section is always
            // written; VAR_TEMP appears only when the trigger code added temporaries.
            if (sbVar.Length != 0)
            {
                sbItf.Append("\r\nVAR\r\n");
                sbItf.Append(sbVar);
                sbItf.Append("END_VAR\r\n");
            }
            if (sbVarTemp.Length != 0)
            {
                sbItf.Append("VAR_TEMP\r\n");
                sbItf.Append(sbVarTemp);
                sbItf.Append("END_VAR\r\n");
            }
        } // CreateXmlForStandardTracePOU_v3410

        /// <summary>
        /// Appends buffer size and index before cleaning, so "a[1].b" with 100 entries at index 0
        /// becomes "a[1].b_100_0" and then "a_1_b_100_0".
        /// </summary>
        private static string UniqueIECIdentifier(string stVarName, uint uiBufferEntries, int iVariable)
        {
            return ToIECIdentifier(stVarName + "_" + uiBufferEntries + "_" + iVariable);
        }

        /// <summary>
        /// Replaces each run of characters from ".[]()%^,_" with one underscore. Underscores are in
        /// that set, so "a__b" and "a.b" both become "a_b".
        /// </summary>
        private static string ToIECIdentifier(string stVarName)
        {
            string invalidChars = ".[]()%^,_";
            StringBuilder sb = new StringBuilder(stVarName.Length);
            bool moreThanOne = false;
            foreach (char c in stVarName)
            {
                if (invalidChars.IndexOf(c) != -1)
                {
                    if (!moreThanOne)
                    {
                        moreThanOne = true;
                        sb.Append('_');
                    }
                }
                else
                {
                    sb.Append(c);
                    moreThanOne = false;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Visualisation program interface: the inputs bLoad, bSave and bReset each call the
        /// matching TraceManager method once and reset themselves. The TraceManager instance of the
        /// generated FB is called in every cycle. From 3.5.5 the instance gets the DataSourceIgnore
        /// attribute, whose doubled braces AppendFormat turns into single braces.
        /// </summary>
        private void CreateXmlForExtendedTracePOU(StringBuilder sbItf, StringBuilder sbBody, string stFbInstName)
        {
            string stExplicitSave = "";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                stExplicitSave = "{{attribute 'DataSourceIgnore'}}";

            sbItf.AppendFormat(" VAR_INPUT\n" +
                               "\tbLoad: BOOL;\n" +
                               "\tbSave: BOOL;\n" +
                               "\tbReset: BOOL;\n" +
                               "END_VAR\n" +
                               "VAR\n" + stExplicitSave +
                               "\tTraceManager : {0};\n" +
                               "END_VAR\n", stFbInstName);

            sbBody.Append(
                "IF bLoad THEN\n" +
                "\tTraceManager.LoadTraceConfig();\n" +
                "\tbLoad := FALSE;\n" +
                "END_IF\n" +
                "IF bSave THEN\n" +
                "\tTraceManager.SaveTraceConfig();\n" +
                "\tbSave := FALSE;\n" +
                "END_IF\n" +
                "IF bReset THEN\n" +
                "\tTraceManager.Reset();\n" +
                "\tbReset := FALSE;\n" +
                "END_IF\n" +
                "TraceManager();\n");
        }

        /// <summary>
        /// Visualisation trace FB for compilers before 3.4.1, derived from Default_Trace_Manager.
        /// Its Initialize method fills one m_arrTraceVars entry per variable and places the
        /// variables one after another in m_arrTraceBuffer, with each offset rounded up to a
        /// multiple of 4. The body tests the trigger for each set entry and then calls SUPER^.
        /// </summary>
        private void CreateXmlForExtendedTraceFB(XmlWriter xmlwriter, PreparePouCreation ppc, string stAppName)
        {
            uint nBufferSize = 0; // Biggest buffersize

            string sFbName = ppc.name + "_FB";
            Guid guidFB = GetVisuGuid(sFbName);

            xmlwriter.WriteStartElement("pou");

            xmlwriter.WriteAttributeString("name", sFbName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidFB));

            xmlwriter.WriteStartElement("interface");

            StringBuilder sbItf = new StringBuilder();
            StringBuilder sbBod = new StringBuilder();
            StringBuilder sbVar = new StringBuilder();
            StringBuilder sbMthBody = new StringBuilder();

            string originalDataSourceAttribute = "{attribute 'OriginalDataSourceType' := 'duplicate_tracefb'}\r\n";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5))
            {   // as the PLC will be copied externally, there is no need to keep the trace FB in Visu project as a copy
                originalDataSourceAttribute = string.Empty;
            }

            // remove suffix of POU name
            string stVisuName = ppc.name.Remove( ppc.name.LastIndexOf('_') );
            sbItf.AppendFormat("{1}" +
                               "FUNCTION_BLOCK {0}  EXTENDS Default_Trace_Manager\r\n" +
                               "VAR\r\n\n" +
                               "m_dwOffsetVars: DWORD;\n" +
                               "m_dwOffsetTimeStamps: DWORD;\n", ppc.name + "_FB", originalDataSourceAttribute);

            sbMthBody.AppendFormat(
                    "m_stFileName := '{1}';\n" +
                    "m_stApplicationName := '{0}';\n" +
                    "m_pArrTraceVars := ADR(m_arrTraceVars);\n" +
                    "m_pArrTraceBuffer := ADR(m_arrTraceBuffer);\n" +
                    "m_pArrTraceBufferTimeStamps := ADR(m_arrTraceBufferTimeStamps);\n" +
                    "m_dwOffsetVars := 0;\n" +
                    "m_dwOffsetTimeStamps := 0;\n",
                    stAppName, stVisuName);

            sbBod.Append("<![CDATA[ IF m_pbTrigger <> 0 THEN\n" +
                         "\tm_bTrigger := m_pbTrigger^;\n" +
                         "FOR m_iCount := 0 TO m_nTraceVars - 1 DO\n");

            ITraceRecord3 tr = (ITraceRecord3)_trRecord;
            int nVariables = 0;
            for (int nVariable = 0; nVariable < tr.VariableList.Count; nVariable++)
            {
                ITraceVariable tv = tr.VariableList[nVariable];
                // Buffer size belongs to the record, not the variable, so nBufferSize ends up
                // equal to uiBufferEntries whenever there is at least one variable.
                if (tr.uiBufferEntries > nBufferSize)
                    nBufferSize = tr.uiBufferEntries;

                sbBod.Append("IF m_pArrTraceVars^[m_iCount].bSet THEN\n;");
                string stPrefix = "m_pArrTraceVars^[m_iCount].b";
                // The prefix makes the generated flag m_pArrTraceVars^[m_iCount].bTrigger and its
                // old value ...bOldTrigger, while m_bTrigger, which is read through m_pbTrigger,
                // stands in for the trigger expression.
                AddTriggerCode(sbVar, sbBod, stPrefix, "", "Trigger", "OldTrigger", "m_bTrigger", tr);
                sbBod.Append("\rEND_IF\r");

                if (tr.stCondition != string.Empty)
                {
                    sbBod.Append("{p " + ((int)InputPosition.RecordCondition) + "}");
                    sbBod.Append("IF (" + tr.stCondition + ") THEN");
                }

                string stVarName = tv.stVariableName;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                {
                    sbItf.AppendFormat("m_pArrTraceVar_{0} : POINTER TO ARRAY[0..{1}] OF DWORD;\n", nVariable, tr.uiBufferEntries - 1);
                    sbMthBody.AppendFormat("m_pArrTraceVar_{0} := m_pArrTraceBuffer + m_dwOffsetVars;\n", nVariable);
                }

                // Offsets are rounded up to a multiple of 4. Three INT entries take 6 bytes, and 6
                // MOD 4 = 2 adds 2, so the next variable starts at offset 8.
                sbMthBody.AppendFormat(
                    "m_pArrTraceVars^[{0}].varInfo.stVariableName := '{1}';\n" +
                    "m_pArrTraceVars^[{0}].varInfo.dwType := __TYPEOF({1});\n" +
                    "m_pArrTraceVars^[{0}].varInfo.dwSize := SIZEOF({1});\n" +
                    "m_pArrTraceVars^[{0}].varInfo.pVariable := ADR({1});\n" +
                    "m_pArrTraceVars^[{0}].dwTraceDataOffset := m_dwOffsetVars;\n" +
                    "m_pArrTraceVars^[{0}].uiBufferSize := {2};\n" +
                    "m_pArrTraceVars^[{0}].dwValuesAfterTrigger := {3};\n" +
                    "m_pArrTraceVars^[{0}].nCyclesToLeave := {4};\n" +
                    "m_pArrTraceVars^[{0}].bSet := TRUE;\n" +
                    "m_dwOffsetVars := m_dwOffsetVars + (m_pArrTraceVars^[{0}].uiBufferSize * m_pArrTraceVars^[{0}].varInfo.dwSize);\n" +
                    "IF (m_dwOffsetVars MOD 4) <> 0 THEN\n" + // alignment
                    "\tm_dwOffsetVars := m_dwOffsetVars + (4 - (m_dwOffsetVars MOD 4));\n" +
                    "END_IF\n",
                    nVariable, stVarName,
                    tr.uiBufferEntries,
                    tr.uiPostTriggerSamples,
                    tr.uiEveryNCycles);

                if (tr.stCondition != string.Empty)
                    sbBod.Append("END_IF");

                // Every variable writes the same assignment, so m_pbTrigger ends up pointing at
                // the record's trigger expression.
                if (!string.IsNullOrEmpty(tr.stTriggerVariable))
                    sbMthBody.AppendFormat("m_pbTrigger := ADR({0});\n", tr.stTriggerVariable);

                nVariables++;
            }

            // The size written is variables * 4 * entries; for example, 2 variables with 100
            // entries give 800.
            sbMthBody.AppendFormat(
                    "m_nTraceVars := {0};\n" +
                    "m_dwTraceBufferSize := {1};\n" +
                    "m_bRemote := FALSE;\n",
                    nVariables,
                    nVariables * 4 * nBufferSize);

            sbBod.Append("\nEND_FOR\nEND_IF\nSUPER^();\n ]]>");

            string stReadDataSourceAttribute = "{attribute 'DataSource' := 'read'}\r\n";
            string originalSource = "{attribute 'OriginalDataSourceType' := 'original'}\r\n";

            sbItf.AppendFormat("{1}{2}m_arrTraceVars : ARRAY[0 .. {0}] OF DUT_TraceItem;\n", nVariables - 1, stReadDataSourceAttribute, originalSource);
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            {
                sbItf.AppendFormat("{1}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\n", nVariables * 4 * (nBufferSize - 1), stReadDataSourceAttribute);
                sbItf.AppendFormat("{1}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\n", nBufferSize - 1, stReadDataSourceAttribute);
            }
            else
            {
                sbItf.AppendFormat("{1}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\n", nVariables * 4 * nBufferSize, stReadDataSourceAttribute);
                sbItf.AppendFormat("{1}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\n", 4 * nBufferSize, stReadDataSourceAttribute);
            }
            sbItf.Append("END_VAR\n");

            xmlwriter.WriteRaw(sbItf.ToString());

            xmlwriter.WriteEndElement();

            xmlwriter.WriteStartElement("body");
            xmlwriter.WriteRaw(sbBod.ToString());
            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();


            // Names are joined without a separator, so "X_VISU_FB" gives keys such as
            // "X_VISU_FBFB_Init"; UpdateGuids registers the same keys in advance.
            string sInit = sFbName + "FB_Init";
            string sReInit = sFbName + "FB_Reinit";
            string sExit = sFbName + "FB_Exit";
            string sVarInit = sFbName + "Initialize";

            Guid guidInit = GetVisuGuid(sInit);
            Guid guidReInit = GetVisuGuid(sReInit);
            Guid guidExit = GetVisuGuid(sExit);
            Guid guidVarInit = GetVisuGuid(sVarInit);


            // FB_Init and FB_Reinit both only call Initialize, so the trace variable table is
            // rebuilt on both initialisation and reinitialisation.
            CreateMethod(xmlwriter, guidInit, guidFB, "FB_Init", this.InitInterface, 
                        this.InitBody);
            CreateMethod(xmlwriter, guidReInit, guidFB, "FB_Reinit", this.ReInitInterface, 
                        this.ReInitBody);
            CreateMethod(xmlwriter, guidVarInit, guidFB, "Initialize", this.InitializeInterface, 
                        sbMthBody.ToString());
            CreateExitMethod(xmlwriter, guidFB, guidExit, ppc, stAppName, true);
        }

        /// <summary>
        /// Code is executed in RTE with reserved buffer space, to perform additional measures like counting of traced variables
        /// size of traced info structure and size of buffer
        /// avoid fixed buffer size constants!
        /// </summary>
        /// <param name="xmlwriter"></param>
        /// <param name="ppc"></param>
        /// <param name="stAppName"></param>
        private void CreateXmlForExtendedTraceFB_v3410(XmlWriter xmlwriter, PreparePouCreation ppc, 
                                                       string stAppName)
        {
            string sFbName = ppc.name + "_FB";
            Guid guidFB = GetVisuGuid(sFbName);

            xmlwriter.WriteStartElement("pou");

            xmlwriter.WriteAttributeString("name", sFbName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(guidFB));

            xmlwriter.WriteStartElement("interface");

            // Variables
            StringBuilder sbVar = new StringBuilder();
            StringBuilder sbVTp = new StringBuilder();
            StringBuilder sbVarTemp = new StringBuilder();

            // Method code
            StringBuilder sbMth = new StringBuilder();

            // Trigger code
            StringBuilder sbTrg = new StringBuilder();

            // Ensure we can write to the TRACE_FB
            string stOriginalDataSourceAttribute = "{attribute 'OriginalDataSourceType' := 'duplicate_tracefb'}\r\n";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5))
            {   // as the PLC will be copied externally, there is no need to keep the trace FB in Visu project as a copy
                stOriginalDataSourceAttribute = string.Empty;
            }
            // strip off visu suffix from name for internal use
            string stVisuName = ppc.name.Remove(ppc.name.LastIndexOf('_'));


            sbVar.AppendFormat("{1}" +
                               "FUNCTION_BLOCK {0}  EXTENDS Default_Trace_Manager\r\n", 
                               ppc.name + "_FB",
                               stOriginalDataSourceAttribute);

            // Base Init method and flexible arrays getting input from TraceObject
            uint nPostTriggerSamples = ((ITraceRecord3)_trRecord).uiPostTriggerSamples;
            // Buffer size, post-trigger samples and cycle gap are passed to the base FB as values
            // here, where the older FB put them into each table entry instead.
            sbMth.AppendFormat(
                    "m_stFileName                := '{1}';\r\n" +
                    "m_stApplicationName         := '{0}';\r\n" +
                    "m_pArrTraceVars             := ADR(m_arrTraceVars);\r\n" +
                    "m_pArrTraceBuffer           := ADR(m_arrTraceBuffer);\r\n" +
                    "m_pArrTraceBufferTimeStamps := ADR(m_arrTraceBufferTimeStamps);\r\n" +
                    "m_nBufferSize               := {2};\r\n" +
                    "m_nSamplesAfterTrigger      := {3};\r\n" +
                    "m_nCycleGap                 := {4};\r\n" +
                    "dwOffsetVars                := 0;\r\n",
                    stAppName, stVisuName,
                    _trRecord.uiBufferEntries,
                    nPostTriggerSamples,
                    _trRecord.uiEveryNCycles
                );

            // trigger code
            sbTrg.Append(MessageGuidPragma + "\r\n");
            sbTrg.Append("<![CDATA[");

            // are there any trigger definitions?
            string stTrigger = _trRecord.stTriggerVariable.Trim();
            // The trigger counts only when it is not empty, has an edge and has its UseTrigger
            // flag set; otherwise no trigger code is written.
            bool bUseTrigger = stTrigger != string.Empty && 
                               _trRecord.teTriggerEdge != TriggerEdge.None && 
                               ((_trRecord.tfTriggerFlags & TriggerFlags.UseTrigger) != 0);
            // Expressions starting with "param::" cannot be traced by the visualisation FB and
            // produce an error instead.
            if (bUseTrigger &&  stTrigger.StartsWith("param::"))
            {
                sbTrg.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbTrg.AppendFormat("{{error '{0}'}}\r\n", Strings.VisuTraceDoesNotSupportParameters);
            }
            else if (bUseTrigger)
            {
                sbVTp.Append("  TRIGGER_VAL_OLD  : __LAZY;\r\n");

                sbTrg.Append("{p " + ((int)InputPosition.Trigger) + "}\r\n");
                sbTrg.Append("IF FALSE THEN\r\n"); // ensure that type conflict error in the next line will lead to the desired indication of the error 
                sbTrg.AppendFormat("  {0}TRIGGER_VAL_OLD := {1};\r\n", "", stTrigger);
                sbTrg.AppendFormat("END_IF\r\n");

                sbTrg.Append(PragmaIsExprBoolOrBit(stTrigger));
                sbTrg.Append(CreateTriggerCode(stTrigger, _trRecord.stTriggerLevel, _trRecord.teTriggerEdge, true, false));
                
                sbTrg.Append("{ELSE}\r\n");
                if(_trRecord.stTriggerLevel.Trim() != string.Empty)
                    sbTrg.Append(CreateTriggerCode(stTrigger, _trRecord.stTriggerLevel, _trRecord.teTriggerEdge, false, false));
                else
                {
                    string stErrorMsgFormat;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
                        stErrorMsgFormat = "{{error '{0}' show_compile}}\r\n";
                    else
                        stErrorMsgFormat = "{{error '{0}'}}\r\n";
                    sbTrg.AppendFormat(
                        stErrorMsgFormat, 
                        Strings.TriggerLevelRequired);
                }
                sbTrg.Append("{END_IF}\r\n");

                // print error message if pointer dereference is used, as compiler won't complain if the variable is evaluated but the variable is not
                string stDeRef;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) && TOU.IsPointerDeref(stTrigger, out stDeRef))
                {
                    sbTrg.AppendFormat("{{error '{0}'}}\r\n", Strings.TriggerIsPointerDeRef);
                }
                else if ((
                         APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1) ||
                         (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                         ) &&
                         TOU.ContainsPointerDeref(stTrigger))
                {
                    sbTrg.AppendFormat("{{error '{0}'}}\r\n", Strings.TriggerIsPointerDeRef);
                }

            }

            sbTrg.Append("{p " + ((int)InputPosition.RecordCondition) + "}\r\n");
            if (_trRecord.stCondition.Trim() != string.Empty && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) &&
                TOU.ContainsPointerDeref(_trRecord.stCondition))
            {
                sbTrg.AppendFormat("{{error '{0}'}}\r\n", Strings.RecordConditionContainsPointerDeRef);
            }
            List<string> conds = TOU.GetRecordGuards(_trRecord.stCondition, _trRecord.VariableList, APEnvironment.CompilerVersionMgr.CompilerVersionToUse());

            // create the code block from here
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1) ||
               (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
               ) // a traced structure condition results in an implicit value conversion when used as the condition argument. This is not allowed in structured text. struct<>0 would cause comparison asymmetry.
            {
                sbTrg.AppendFormat("m_bRecordCondition := TRUE;\r\n");
                for (int i = 0; i != conds.Count; ++i)
                {
                    sbTrg.AppendFormat("{0} NOT {1} THEN m_bRecordCondition := FALSE;\r\n", i==0?"IF":"ELSIF", conds[i]);
                }
                if(conds.Count != 0)
                    sbTrg.AppendFormat("END_IF\r\n");
            }
            else
            {
                string cond = TOU.Conjunction(conds);
                sbTrg.AppendFormat("m_bRecordCondition := {0};\r\n", cond);

            }

            // avoid unnecessary little endian to target conversions, which are useless here
            string stNoConversionInCaseOfSwaping = "";
            // From 3.5.1 the buffer arrays are marked so that their contents are not byte-swapped
            // when read.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1))
            {
                stNoConversionInCaseOfSwaping = "{attribute 'DataSourceNoSwapComplexValue'}\r\n";
            }
            // for each trace variable
            int nVariable = 0;
            // nVariable counts only the variables that get code, while table entries and position
            // blocks use the list index iTraceVar.
            for (int iTraceVar = 0; iTraceVar < _trRecord.VariableList.Count; iTraceVar++)
            {
                sbMth.Append("\r\n");

                // we create a unique UINT value for each PROGRAM variable.
                // Variable value sections begin:
                // 100, 200, 300, whithin each program.
                int iuiProgramCounter = (iTraceVar + 1) * 100;
                ITraceVariable tv = _trRecord.VariableList[iTraceVar];

                // A blank name or a parameter expression only adds an error at offset 2 of the
                // variable's position block; no proxy or table entry is written for it.
                if (tv.stVariableName.Trim() == "")
                {
                    sbTrg.Append("{p " + (iuiProgramCounter + 2) + "}\r\n");
                    sbTrg.AppendFormat("{{error '{0}'}}\r\n", string.Format(Strings.InvalidTraceVariable, tv.stVariableName));
                }
                else if (tv.stVariableName.Trim().StartsWith("param::"))
                {
                    sbTrg.Append("{p " + (iuiProgramCounter + 2) + "}\r\n");
                    sbTrg.AppendFormat("{{error '{0}'}}\r\n", Strings.VisuTraceDoesNotSupportParameters);
                }
                else
                {
                    sbVTp.AppendFormat(
                        "m_pArrTraceVar_{0} : POINTER TO ARRAY[0..{1}] OF DWORD;\r\n",
                        iTraceVar,
                        _trRecord.uiBufferEntries - 1);

                    sbMth.AppendFormat("m_pArrTraceVar_{0} := m_pArrTraceBuffer + dwOffsetVars;\r\n", iTraceVar);

                    string stVarName = UniqueIECIdentifier(tv.stVariableName, _trRecord.uiBufferEntries, iTraceVar);

                    string stProxyIdentifier = string.Format("PROXY_{0}", stVarName);

                    sbVTp.Append("{p " + (iuiProgramCounter + 2) + "}\r\n");
                    sbVTp.AppendFormat("{0} : __LAZY;\r\n", stProxyIdentifier);

                    sbTrg.Append("{p " + (iuiProgramCounter + 2) + "}\r\n");
                    string stIsBitAccess;

                    // On the newer compilers every dereferenced pointer is checked against 0
                    // before the copy into the proxy, so a null pointer leaves the proxy with its
                    // last value; on 3.4.2 and later a single dereference gets one such check.
                    if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1) ||
                        (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 50) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                        ) &&
                        TOU.ContainsPointerDeref(tv.stVariableName))
                    {
                        IEnumerable<string> guards = TOU.GetPointerDerefs(tv.stVariableName);
                        foreach (string guard in guards)
                            sbTrg.AppendFormat("IF ({0} <> 0) THEN\n", guard);
                        sbTrg.AppendFormat("{0} := {1};\r\n", stProxyIdentifier, tv.stVariableName);
                        foreach (string guard in guards)
                            sbTrg.Append("END_IF\n");
                    }
                    else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) && TOU.IsPointerDeref(tv.stVariableName, out stIsBitAccess))
                    {
                        sbTrg.AppendFormat("IF ({0} <> 0) THEN\n", stIsBitAccess);
                        sbTrg.AppendFormat("{0} := {1};\r\n", stProxyIdentifier, tv.stVariableName);
                        sbTrg.Append("END_IF\n");
                    }
                    else
                        sbTrg.AppendFormat("{0} := {1};\r\n", stProxyIdentifier, tv.stVariableName);

                    sbMth.Append("{p " + (iuiProgramCounter + 2) + "}\r\n");
                    sbMth.AppendFormat("m_arrTraceVars[{0}].varInfo.stVariableName := '{1}';\r\n", iTraceVar, tv.stVariableName);
                    // BOOL and BIT expressions record the type id of TRUE; all other types record
                    // the proxy's type id.
                    sbMth.Append(PragmaIsExprBoolOrBit(tv.stVariableName));
                    sbMth.AppendFormat("m_arrTraceVars[{0}].varInfo.dwType         := __TYPEOF(TRUE);\r\n", iTraceVar);
                    sbMth.Append("{ELSE}\r\n");
                    sbMth.AppendFormat("m_arrTraceVars[{0}].varInfo.dwType         := __TYPEOF({1});\r\n",iTraceVar, stProxyIdentifier);
                    sbMth.Append("{END_IF}\r\n");
                    sbMth.AppendFormat(
                        "m_arrTraceVars[{0}].varInfo.dwSize         := SIZEOF({1});\r\n" +
                        "m_arrTraceVars[{0}].varInfo.pVariable      := ADR({1});\r\n" +
                        "m_arrTraceVars[{0}].dwTraceDataOffset      := dwOffsetVars;\r\n" +
                        "m_arrTraceVars[{0}].uiBufferSize           := {2};\r\n" +
                        "m_arrTraceVars[{0}].bSet                   := TRUE;\r\n" +
                        "dwOffsetVars := dwOffsetVars + " + 
                            "({2} * SIZEOF({1}));\r\n" +
                        "IF (dwOffsetVars MOD 4) <> 0 THEN\r\n" + // alignment 
                        "    dwOffsetVars := dwOffsetVars + (4 - (dwOffsetVars MOD 4));\r\n" +
                        "END_IF\r\n",
                        iTraceVar, stProxyIdentifier,
                        _trRecord.uiBufferEntries
                    );
                    // if variable is there
                    nVariable++;
                }
            }

            // Two times variables times entries; for example, 3 variables with 100 entries give
            // 600, so m_arrTraceBuffer is declared as ARRAY[0..599] OF DWORD.
            long iTraceBufferEntries = 2 * nVariable * _trRecord.uiBufferEntries; // approximation for buffer size of variables in bytes
            sbMth.AppendFormat(
                    "\r\nm_nTraceVars        := {0};\r\n" +
                    "m_dwTraceBufferSize := {1};\r\n" +
                    "m_bRemote           := FALSE;\r\n",
                    nVariable,
                    iTraceBufferEntries);

            sbTrg.Append("\r\nSUPER^();\r\n ]]>");
   
            // final update of datasource
            string stReadDataSourceAttribute = "{attribute 'DataSource' := 'read'}\r\n";
            string originalSource = "{attribute 'OriginalDataSourceType' := 'original'}\r\n";
            sbVTp.AppendFormat("{1}{2}m_arrTraceVars : ARRAY[0 .. {0}] OF DUT_TraceItem;\r\n", nVariable-1, stReadDataSourceAttribute, originalSource);
            sbVTp.AppendFormat("{1}{2}m_arrTraceBuffer : ARRAY[0 .. {0}] OF DWORD;\r\n", iTraceBufferEntries-1, stReadDataSourceAttribute, stNoConversionInCaseOfSwaping);
            sbVTp.AppendFormat("{1}{2}m_arrTraceBufferTimeStamps : ARRAY[0 .. {0}] OF DWORD;\r\n", _trRecord.uiBufferEntries -1, stReadDataSourceAttribute, stNoConversionInCaseOfSwaping);

            #region write interface
            // sbVTp always holds the array declarations at this point, so the VAR section is
            // always written.
            if (sbVTp.Length != 0)
            {
                sbVar.Append("VAR\r\n");
                sbVar.Append(sbVTp);
                sbVar.Append("END_VAR\r\n");
            }
            if (sbVarTemp.Length != 0)
            {
                sbVar.Append("VAR_TEMP\r\n");
                sbVar.Append(sbVarTemp);
                sbVar.Append("END_VAR\r\n");
            }
            xmlwriter.WriteRaw(sbVar.ToString());
            
            xmlwriter.WriteEndElement();
            #endregion

            // the user's trigger implementation
            xmlwriter.WriteStartElement("body");
            xmlwriter.WriteRaw(sbTrg.ToString());
            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();

            // init sub-POU names
            string sInit = sFbName + "FB_Init";
            string sReInit = sFbName + "FB_Reinit";
            string sExit = sFbName + "FB_Exit";
            string sVarInit = sFbName + "Initialize";
            Guid guidInit = GetVisuGuid(sInit);
            Guid guidReInit = GetVisuGuid(sReInit);
            Guid guidExit = GetVisuGuid(sExit);
            Guid guidVarInit = GetVisuGuid(sVarInit);
            CreateMethod(xmlwriter, guidInit, guidFB, "FB_Init", InitInterface,
                        InitBody);
            CreateMethod(xmlwriter, guidReInit, guidFB, "FB_Reinit", ReInitInterface,
                        ReInitBody);
            CreateMethod(xmlwriter, guidVarInit, guidFB, "Initialize", InitializeInterface_v3410,
                        sbMth.ToString());
            CreateExitMethod(xmlwriter, guidFB, guidExit, ppc, stAppName, true);
        }

        /// <summary>
        /// Opens a conditional-compile block that is true for BOOL or BIT expressions; callers must
        /// follow it with {ELSE} and {END_IF}.
        /// </summary>
        private string PragmaIsExprBoolOrBit(string stExpr)
        {
            return string.Format("{{IF (hastype (variable: {0}, BOOL)) OR (hastype (variable: {0}, BIT))}}", stExpr);
        }

        private void CreateMethod(XmlWriter writer, Guid gdMethod, Guid gdPou, string stName, string stInterface, string stBody)
        {
            writer.WriteStartElement("method");
            writer.WriteAttributeString("id", XmlConvert.ToString(gdMethod));
            writer.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
            writer.WriteAttributeString("name", stName);

            writer.WriteElementString("interface", MessageGuidPragma + stInterface);
            writer.WriteElementString("body", MessageGuidPragma + stBody);

            writer.WriteEndElement();
        }

        /// <summary>
        /// messageguid for the current record
        /// </summary>
        private string MessageGuidPragma
        {
            get
            {
                Guid guidObject = Guid.Empty;
                if (_metaObject != null)
                    guidObject = _metaObject.ObjectGuid;
                return GetMessageGuidPragma(guidObject);
            }
        }

        /// <summary>
        /// messageguid for a given GUID
        /// </summary>
        /// <param name="gdObject"></param>
        /// <returns></returns>
        private static string GetMessageGuidPragma(Guid gdObject)
        {
            // The doubled braces come out as literal braces, giving "{messageguid '<guid>'}"
            // followed by CRLF.
            return string.Format("{{messageguid '{0}'}}\r\n", gdObject);
        }

        public string InitializeInterface
        {
            get
            {
                return string.Format( "METHOD Initialize: BOOL\r\n"
                                    + "VAR\r\n"
                                    + "iCount : INT;\r\n"
                                    + "END_VAR\r\n");
            }
        }

        /// <summary>
        /// Declares the local dwOffsetVars that the 3.4.1 Initialize body uses as its running
        /// offset; the older FB keeps its offset in the member m_dwOffsetVars instead.
        /// </summary>
        public string InitializeInterface_v3410
        {
            get
            {
                return string.Format(  "METHOD Initialize: BOOL\r\n"
                                     + "VAR\r\n"
                                     + "  iCount : INT;\r\n"
                                     + "  dwOffsetVars : DWORD;\r\n"
                                     + "END_VAR\r\n");
            }
        }

        /// <summary>
        /// Interface of FB_Init with the inputs bInitRetains and bInCopyCode; its body, InitBody,
        /// only calls Initialize.
        /// </summary>
        public string InitInterface
        {
            get
            {
                return string.Format("METHOD FB_Init: BOOL\r\n"
                                   + "VAR_INPUT\r\n"
                                   + "\tbInitRetains, bInCopyCode: BOOL;\r\n"
                                   + "END_VAR\r\n");
            } 
        }

        public string InitBody
        {
            get
            {
                return string.Format("Initialize();\r\n");
            }
        }
        /// <summary>
        /// FB_Reinit declares no inputs; its body, ReInitBody, calls Initialize just as FB_Init
        /// does.
        /// </summary>
        public string ReInitInterface
        {
            get
            {
                return "METHOD FB_Reinit: BOOL\r\n";
            }
        }

        public string ReInitBody
        {
            get
            {
                return string.Format("Initialize();\r\n");
            }
        }
        

        /// <summary>
        /// Legacy TRACE_FB. Every CYCLETOLEAVE-th call it copies TYPESIZE bytes from VARIABLE into
        /// ring slot COUNTER and stores a timestamp in the same slot. With BUFFERSIZE 4, COUNTER
        /// runs 0, 1, 2, 3, 0. The first TRIGGER stores the trigger time, and after
        /// VALUESAFTERTRIGGER further cycles STOPPED freezes the buffer.
        /// </summary>
        private void CreateXmlForFb(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");

            xmlwriter.WriteAttributeString("name", "TRACE_FB");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(m_guidTraceFB));

            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw("<![CDATA[" +
                "FUNCTION_BLOCK TRACE_FB\n\r" +
                "VAR_INPUT\n\r" +
                "VARIABLE:POINTER TO BYTE;\n\r" +
                "VALUES:POINTER TO BYTE;\n\r" +
                "TYPESIZE:DWORD;\n\r" +
                "BUFFERSIZE:DWORD;\n\r" +
                "VALUESAFTERTRIGGER:DWORD;\n\r" +
                "TIMESTAMPS:POINTER TO UDINT;\n\r" +
                "TRIGGER:BOOL;\n\r" +
                "CYCLETOLEAVE:INT;\n\r" +
                "END_VAR\n\r" +
                "VAR_OUTPUT\n\r" +
                "COUNTER:INT:=0;\n\r" +
                "TRIGGERDATE: DATE_AND_TIME;\n\r" +
                "TRIGGERTIMESTAMP: UDINT;\n\r" +
                "END_VAR\n\r" +
                "VAR\n\r" +
                "CYLCLESINCESTART:UDINT:=0;\n\r" +
                "STARTED: BOOL := FALSE;\n\r" +
                "STOPPED: BOOL := FALSE;\n\r" +
                "INITED: BOOL := FALSE;\n\r" +
                "CYCLE:UDINT;\n\r" +
                "BEFORE:UDINT:=0;\n\r" +
                "NOW:UDINT := 0;\n\r" +
                "NewTime:POINTER TO UDINT;\n\r" +
                "BeforeTime:POINTER TO UDINT;\n\r" +
                "ValuePointer:POINTER TO BYTE;\n\r" +
                "CYCLECOUNTER:INT:=0;\n\r" +
                "LocalCounter: DWORD := 0;\n\r" +
                "RESULT: UDINT := 0;\n\r" +
                "END_VAR\n\r" +
                "]]>");
            xmlwriter.WriteEndElement();


            xmlwriter.WriteStartElement("body");
            // Each timestamp is the previous slot's timestamp plus the elapsed milliseconds; slot
            // 0 builds on the last slot. When SysTimeGetMs has wrapped (NOW < BEFORE), NOW itself
            // is used as the cycle time.
            xmlwriter.WriteRaw("<![CDATA[" +
                "IF (CYCLECOUNTER MOD CYCLETOLEAVE) = 0 THEN" +
                    " IF NOT STOPPED THEN " +
                        " IF NOT INITED THEN " +
                        "  BEFORE:= SysTimeGetMs();" +
                        "  BeforeTime:= TIMESTAMPS + ((BUFFERSIZE - 1) *  INT_TO_WORD(SIZEOF(CYCLE)));" +
                        "  BeforeTime := 0;" +
                        "  INITED := TRUE;" +
                        " END_IF " +
                        " NOW := SysTimeGetMs();" +
                        " IF BEFORE > NOW THEN " +
                          "\tCYCLE := NOW;" +
                          "\tBEFORE := NOW;" +
                        " ELSE " +
                          "\tCYCLE := NOW - BEFORE;" +
                          "\tBEFORE := NOW;" +
                        " END_IF " +
                        " NewTime:= TIMESTAMPS + INT_TO_DWORD(COUNTER) * INT_TO_WORD(SIZEOF(CYCLE));" +
                        " IF COUNTER = 0 THEN " +
                          "  BeforeTime:= TIMESTAMPS + ((BufferSize - 1) * INT_TO_WORD(SIZEOF(CYCLE)));" +
                        " ELSE " +
                          "  BeforeTime:= TIMESTAMPS + (INT_TO_DWORD(COUNTER - 1) *  INT_TO_WORD(SIZEOF(CYCLE)));" +
                        " END_IF " +
                        " NewTime^:=  BeforeTime^ + CYCLE;" +
                        " FOR LocalCounter := 0 TO TypeSize - 1 DO " +
                          "  ValuePointer:=VALUES+ (INT_TO_DWORD(COUNTER) * TypeSize + LocalCounter);" +
                          "  ValuePointer^:=Variable^;" +
                          "  Variable:= Variable + 1;" +
                        " END_FOR " +
                        " COUNTER := (COUNTER +1) MOD DWORD_TO_INT(BUFFERSIZE);" +
                    "END_IF END_IF " +
                    "IF TRIGGER AND NOT(STARTED) AND NOT(STOPPED) THEN " +
                      " STARTED := TRUE;" +
                      " TRIGGERDATE := DWORD_TO_DT(SysTimeRtcGet(RESULT));" +
                      " TRIGGERTIMESTAMP:= NewTime^;" +
                      " CYLCLESINCESTART:=0;" +
                    "END_IF " +
                    "IF STARTED AND NOT(STOPPED) THEN " +
                      " IF CYLCLESINCESTART = VALUESAFTERTRIGGER THEN " +
                        "  STOPPED:=TRUE;" +
                      " END_IF " +
                      " CYLCLESINCESTART:=CYLCLESINCESTART+1;" +
                    "END_IF " +
                    "CYCLECOUNTER:=CYCLECOUNTER + 1 MOD CYCLETOLEAVE;" +
                "]]>");
            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// TraceState drives sampling through iState: -1 sets the time base, 0 resets the counters,
        /// 1 records while waiting for bTrigger, 2 counts down the samples after the trigger, and 3
        /// stops. Work happens only when nCycles is 0, which is every nCycleGap-th call; with a gap
        /// of 3 that is calls 1, 4 and 7.
        /// </summary>
        private void CreateXmlForFb_v3410(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("pou");
            xmlwriter.WriteAttributeString("name", "TraceState");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(m_guidTraceFB));

            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw("<![CDATA[" +
                "FUNCTION_BLOCK TraceState\r\n" +
                "VAR_INPUT\r\n" +
                "   nBufferSize          : Int;\r\n" +
                "   nSamplesAfterTrigger : INT;\r\n" +
                "   bTrigger             : BOOL;\r\n" +
                "   nCycleGap            : INT;\r\n" +
                "END_VAR\r\n" +
                "VAR_OUTPUT\r\n" +
                "   iState        : INT := -1;\r\n" +
                "   nSample       : INT;\r\n" +
                "   bRecord       : BOOL;\r\n" +
                "   bTriggerEvent : BOOL;\r\n" +
                "   udiTimeStamp  : UDINT;\r\n" +
                "END_VAR\r\n" +
                "VAR\r\n" +
                "   nSampleCounter    : INT;\r\n" +
                "   nCycles           : INT;\r\n" +
                "   nSamplesRemaining : INT;\r\n" +
                "   udiLastTime       : UDINT;\r\n" +
                "END_VAR\r\n" +
                "VAR_TEMP\r\n" +
                "   udiNOW   : UDINT;\r\n" +
                "   udiDelta : UDINT;\r\n" +
                "END_VAR\r\n" +
                "]]>");
            xmlwriter.WriteEndElement();


            xmlwriter.WriteStartElement("body");
            // With nSamplesAfterTrigger 2, the triggering sample and the next two are recorded.
            // The countdown goes from 2 to 1 to 0, and the sample after that sets iState to 3
            // before any further sample is taken. If the clock wraps, the time delta is 0 for that
            // sample.
            xmlwriter.WriteRaw("<![CDATA[" +
                "bRecord       := FALSE;\r\n" +
                "bTriggerEvent := FALSE;\r\n" +
                "\r\n" +
                "IF (iState = -1) THEN\r\n" +
                "  udiTimeStamp := 0;\r\n" +
                "  udiLastTime := SysTimeGetMs();\r\n"+
                "  iState := 0;\r\n" +
                "END_IF\r\n" +
                "\r\n" +
                "IF (iState = 0) THEN\r\n" +
                "  nCycles        := 0;\r\n" +
                "  nSampleCounter := 0;\r\n" +
                "  iState         := 1;\r\n" +
                "END_IF\r\n" +
                "\r\n" +
                "IF (nCycles = 0) THEN\r\n" +
                "  IF (iState <> 3) THEN\r\n" +
                "    udiNow := SysTimeGetMs();\r\n" +
                "    if (udiNow < udiLastTime) THEN\r\n" + // avoid integer overflow for 32 bit integer register
                "        udiDelta := 0;\r\n" +
                "    ELSE\r\n" +
                "        udiDelta := udiNow - udiLastTime;\r\n" +
                "    END_IF\r\n" +
                "    udiLastTime  := udiNow;\r\n" +
                "    udiTimeStamp := udiTimeStamp + udiDelta;\r\n" +
                "\r\n" +
                "    bRecord := TRUE;\r\n" +
                "    nSample := nSampleCounter;\r\n" +
                "    nSampleCounter := (nSampleCounter + 1) MOD nBufferSize;\r\n" +
                "  END_IF\r\n" +
                "\r\n" +
                "  IF (IState = 1 AND bTrigger) THEN\r\n" +
                "    nSamplesRemaining := nSamplesAfterTrigger;\r\n" +
                "    bTriggerEvent := TRUE;\r\n" +
                "    iState := 2;\r\n" +
                "  END_IF\r\n" +
                "\r\n" +
                "  IF (iState = 2) THEN\r\n" +
                "    IF (nSamplesRemaining = 0) THEN\r\n" +
                "      iState := 3;\r\n" +
                "    ELSE\r\n" +
                "      nSamplesRemaining := nSamplesRemaining - 1;\r\n" +
                "    END_IF\r\n" +
                "  END_IF\r\n" +
                "END_IF\r\n" +
                "\r\n" +
                "nCycles := (nCycles + 1) MOD nCycleGap;\r\n" +
                "]]>");
            xmlwriter.WriteEndElement();

            xmlwriter.WriteEndElement();
        }
        
        #endregion
        
        #endregion

        #region ITraceObject2 Members
		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			// Assigning the meta object also gives the current TraceRecord its project handle and
			// GUID, matching what the Record setter does.
			set
			{
				_metaObject = value;
				if ((_metaObject != null) && (_trRecord is TraceRecord))
				{
                    ((TraceRecord)_trRecord).SetOwnerInformation(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				}
			}
		}

		/// <summary>
		/// A constant namespace GUID, the same for every trace object.
		/// </summary>
		public Guid Namespace
		{
			get { return GUID_NAMESPACE; }
		}

        private static readonly Guid GUID_NAMESPACE = new Guid("{CB50B5A1-F9F6-4743-ACD6-E9918DFCD607}");

        /// <summary>
		/// It must be an identifier without non ASCII chars
		/// Also keyword and library functions are not allowed
		/// </summary>
		/// <param name="stName"></param>
		/// <returns></returns>
		public bool CheckName(string stName)
		{
			// Both tests must pass. IsASCII compares the UTF-8 byte count with the character
			// count: "Trace1" has 6 of each and passes, while "Träce" has 6 bytes but 5 characters
			// and fails.
			return IsIdentifier(stName) && IsASCII(stName);
		}

        private static bool IsASCII(string st)
        {
            return System.Text.Encoding.UTF8.GetByteCount(st) == st.Length;
        }
        private static bool IsIdentifier(string stName)
        {
            // The name counts as an identifier when the scanner reports a positive match for an
            // IDENTIFIER token.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            Debug.Assert(scanner != null);

            IToken token;
            return scanner.Match(TokenType.IDENTIFIER, true, out token) > 0;
        }

		public bool CanRename
		{
			get
			{
                return true;
			}
		}

		public bool AcceptsParentObject(IObject objPar)
		{
			// A parent is accepted when either the standard or the device trace factory accepts
			// it.
			return TraceObjectFactory.AcceptsParent(objPar)||DeviceTraceObjectFactory.AcceptsParent(objPar);
		}

        /// <summary>
		/// Called after the trace metaobject has been renamed
		/// </summary>
		public void HandleRenamed()
		{
			// Only the visualisation GUIDs under the new name are registered in advance (bVisuOnly
			// true). The record then takes the object's new name, which changes the visualisation
			// program names built in GenerateCode.
			if (_metaObject != null)
            {
                UpdateGuids(_metaObject.Name, true);

                // Update record name
                Record.stRecordName = _metaObject.Name;
            }
		}
        #endregion

        #region ITraceObject4 Members
        /// <summary>
        /// Splits a search or error position into a variable index, an input field and a text
        /// offset. Its low 32 bits hold (index + 1) * 100 plus the InputPosition value, so 300 + k
        /// decodes to variable 2 and field k. Values below 100 decode to index -1 (record-level
        /// fields). If bit 47 is set, the offset comes from PositionHelper; otherwise it comes from
        /// bits 32 to 47.
        /// </summary>
        internal static bool DecodePosition(long nPosition, out int nVar, out InputPosition ip, out short nTraceOffset)
        {
            long np;
            short nOffset;

            PositionHelper.SplitPosition(nPosition, out np, out nOffset);

            if (np < 0)
            {
                nVar = -1;
                ip = 0;
                nTraceOffset = 0;
                return false;
            }
            int nNormPos = (int)(np & 0xFFFFFFFF);
            bool bNewIndentation = (np & 0x800000000000) != 0;
            nTraceOffset = bNewIndentation ? nOffset : (short)((np >> 32) & 0xFFFF);

            nVar = nNormPos / 100 - 1;
            int nInputPos = nNormPos % 100;

            // Returns false for a remainder that is not a defined InputPosition value, so callers
            // ignore that position.
            if(Enum.IsDefined(typeof(InputPosition), nInputPos))
            {
                ip = (InputPosition)nInputPos;
                return true;
            }
            ip = (InputPosition)0;
            return false;
        }

        /// <summary>
        /// The reverse of DecodePosition. It always sets bit 47, so the offset is carried by
        /// PositionHelper.CombinePosition; InputPosition values must stay below 100 for the round
        /// trip to work.
        /// </summary>
        internal static long EncodePosition(int nVar, InputPosition ip, short offset)
        {
            long nNormPos = (int)ip + (nVar + 1) * 100;
            return PositionHelper.CombinePosition(nNormPos | 0x800000000000, offset);
        }

        /// <summary>
        /// Turns a position into a display text for its field. Trigger, trigger level, record
        /// condition and variable name texts include the offset; undecodable positions give "".
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            int nVar;
            InputPosition ip;
            short off;
            if (!TraceObject.DecodePosition(nPosition, out nVar, out ip, out off))
            {
                return "";
            }

            switch (ip)
            {
                case InputPosition.BufferSize: return Strings.Pos_BufferSize;
                case InputPosition.CycleToLeave: return Strings.Pos_CycleToLeave; 
                case InputPosition.Declare: return Strings.Pos_Declare;
                case InputPosition.RecordCondition: return string.Format(Strings.Pos_RecordCondition_1, off);
                case InputPosition.Task: return Strings.Pos_Task;
                case InputPosition.Timestamps: return Strings.Pos_Timestamps;
                case InputPosition.Trigger: return string.Format(Strings.Pos_Trigger_1, off);
                case InputPosition.TriggerLevel: return string.Format(Strings.Pos_Trigger_Level_1, off);
                case InputPosition.Values: return Strings.Pos_Values;
                case InputPosition.ValuesAfterTrigger: return Strings.Pos_Values_After_T;
                case InputPosition.Name:
                    {
                        string stVar = string.Empty;
                        // An index outside the variable list shows an empty variable name instead
                        // of throwing.
                        if (0 <= nVar && nVar < Record.VariableList.Count)
                            stVar = DisplayName(Record.VariableList[nVar]);
                        return string.Format(Strings.Pos_Trace_Var_2, stVar, off);
                    }
                default: return string.Empty;
            }
        }

        private static string DisplayName(ITraceMgrVariable v)
        {
            // Text that does not parse as a parameter location is shown as written; a parameter is
            // shown as a sub-path of its device path followed by its visible parameter name.
            ParamLoc pl = ParamLoc.Parse(v.stVariableName);
            if(pl == null)
                return v.stVariableName;
            return (DPath.SubPath(pl.DevicePath, 1) + pl.VisibleParamName).ToString();
        }

        /// <summary>
        /// Returns the complete text of the field a position points to; nPosition and nLength are
        /// passed back unchanged.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
            int nVarNum;
            InputPosition ip;
            short nTraceOffset;
            if (!TraceObject.DecodePosition(nPosition, out nVarNum, out ip, out nTraceOffset))
            {
                return "";
            }

            switch (ip)
            {
                case InputPosition.Trigger:
                    return Record.stTriggerVariable;
                case InputPosition.TriggerLevel:
                    return Record.stTriggerLevel;
                case InputPosition.RecordCondition:
                    return Record.stCondition;
                case InputPosition.Name:
                    if (ip == InputPosition.Name && 0 <= nVarNum && nVarNum < Record.VariableList.Count)
                    {
                        return Record.VariableList[nVarNum].stVariableName;
                    }
                    break;
                default:
                    break;
            }

            return "";
		}
        #endregion


        #region IEmbeddedObject2
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        #endregion // IEmbeddedObject2

        #region IRelationshipEx Members

        /// <summary>
        /// Returns one less than the number of children; for example, three children give 2 and
        /// none gives -1.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return childObjects.Length - 1;
        }

		/// <summary>
		/// This controls partner checking in dual browser processing
		/// which is done by conversion objects.
		/// Partner checking is based on typename so the PartnerInfo must not be used.
		/// </summary>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// The object's own GUID, the same one GenerateCode uses as application-id for the standard
		/// trace.
		/// </summary>
		public Guid ApplicationGuid
		{
			get
			{
				return _metaObject.ObjectGuid;
			}
		}

        public ITraceVar CreateVariable()
        {
            return null;
        }


        #endregion

        #region VisuCode
        /// <summary>
        /// Fixes the GUIDs of all generated visualisation names under stName by looking them up
        /// through GetVisuGuid. These keys must match the names that GenerateCode and the FB
        /// builders build. The loop looks up the same names once per variable, and repeated lookups
        /// return the stored ids.
        /// </summary>
        public void UpdateGuids(string stName, bool bVisuOnly)
        {
            // With bVisuOnly false, the state FB, download POU and exit method all get new GUIDs,
            // so the next generation writes new ids for them.
            if (!bVisuOnly)
            {
                // donwload POU guid, fb guid and so on
                m_guidTraceFB = Guid.NewGuid();
                m_guidDownloadPOU = Guid.NewGuid();
                m_guidExitMethod = Guid.NewGuid();
            }
            
            if (this.HasVisuRecords)
            {
                for (int nVariable = 0; nVariable < _trRecord.VariableList.Count; nVariable++)
                {
                    string stVisuName = _trRecord.stRecordName;
                    string visuProgName = stName + "_" + stVisuName + "_VISU";
                    // add all guids to list, to keep them the same as long as TraceObject instance exists
                    GetVisuGuid(visuProgName);
                    GetVisuGuid(visuProgName + "_FB");
                    GetVisuGuid(visuProgName + "_FBFB_Init");
                    GetVisuGuid(visuProgName + "_FBFB_Exit");
                    GetVisuGuid(visuProgName + "_FBFB_Reinit");
                    GetVisuGuid(visuProgName + "_FBInitialize");
                }
                GetVisuGuid("__SPECIAL__DOWNLOAD__POU_" + stName + "_VISU");
            }
        }
        #endregion // VisuCode

        #region IOnlineApplicationObject2 Members

		/// <summary>
		/// Walks up through parent stubs until it finds a device or runs out of parents; any
		/// exception along the way gives null.
		/// </summary>
		private IDeviceObject GetContainingDevice()
		{
			try
			{
				for(IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					parentStub != null; parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(parentStub.ProjectHandle, parentStub.ParentObjectGuid))
				{
					if (typeof(IDeviceObject).IsAssignableFrom(parentStub.ObjectType))
						return APEnvironment.ObjectMgr.GetObjectToRead(parentStub.ProjectHandle, parentStub.ObjectGuid).Object as IDeviceObject;
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

        public Guid DeviceGuid
        {
            get {
                // Walks up through the parent objects until it reaches a device, and returns
                // Guid.Empty when it reaches an object without content.
                IMetaObject parentObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                while (parentObject.Object != null)
                {
                    if (parentObject.Object is IDeviceObject)
                        return parentObject.ObjectGuid;
                    parentObject = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.ProjectHandle, parentObject.ParentObjectGuid);
                }
                return Guid.Empty;
            }
        }


		#endregion

		#region IOnlineApplicationObject Members

		public Guid ParentApplicationGuid
		{
			get
			{
				return _metaObject.ParentObjectGuid;
			}
		}

		[Obsolete("Name is not specific. Use ApplicationName instead.", false)]
		public string Name
		{
			get { return this.ApplicationName; }
		}

        public string SimpleName
        {
            // The trace's application name always has a "__" prefix, so "Trace1" becomes
            // "__Trace1".
            get { return "__" + _metaObject.Name; }
        }

		public string ApplicationName
		{
			get
			{
				// Under an application named "App", a trace "Trace1" becomes "App.__Trace1". If
				// the parent is missing or not an online application, the result is just
				// "__Trace1".
				string stPrefix = this.SimpleName; 

				if (this.ParentApplicationGuid != Guid.Empty)
				{
					IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if (parent == null || !(parent.Object is IApplicationObject))
						return stPrefix;
					IOnlineApplicationObject2 appParent = parent.Object as IOnlineApplicationObject2;
					if (appParent == null)
						return stPrefix;
					return appParent.ApplicationName + "." + stPrefix;
				}
				else
					return stPrefix;
			}
		}

		#endregion

		#region IMemorySettingsProvider Members

		public void UpdateMemorySettings(IMemorySettings memorySettings)
		{
			// The maximum area size comes from the target settings of the containing device;
			// without a device, null settings are passed to GetIntValue.
			IDeviceObject containingDevice = GetContainingDevice();
			ITargetSettings targetSettings = null;
			if (containingDevice != null)
			{
				targetSettings =
					APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(containingDevice.DeviceIdentification);
			}

			int maxAreaSize = LocalTargetSettings.MaxAreaSize.GetIntValue(targetSettings);

            IArea area;
            // The extended CreateArea call, with a maximum size, is used only when the settings
            // object supports IMemorySettings2 and the target gives a positive maximum.
            if (memorySettings is IMemorySettings2 && maxAreaSize > 0)
            {
                area = (memorySettings as IMemorySettings2).CreateArea(DataSegmentFlags.HoldProtection | DataSegmentFlags.Datasegment, KindOfArea.NotSpecified, 4096, 0, 10, maxAreaSize);
            }
            else
            {
                area = memorySettings.CreateArea(DataSegmentFlags.HoldProtection | DataSegmentFlags.Datasegment, KindOfArea.NotSpecified, 4096, 0, 0);
            }
			memorySettings.AddArea(area);
		}

		#endregion

		#region IOnlineApplicationObject3 Members

		public bool OnlineChangePossible
		{
			get { return false; }
		}

		#endregion

		#region IOnlineApplicationObject4 Members

		/// <summary>
		/// Builds the application model and returns true only for a root device without a trace
		/// manager; with no meta object, no root device or a trace manager, it returns false.
		/// </summary>
		public bool CreateBootProjectWithParent(bool bUserCommand)
		{
			if (_metaObject == null)
				return false;
			
			IDeviceObject rootDevice = TargetInfo.FindRootDevice(_metaObject);
			if (rootDevice != null && !TargetInfo.Get(rootDevice).bTraceManager)
			{
				PutApplicationModel();
				return true;
			}

			return false;
		}

        #endregion // IOnlineApplicationObject4

		#region ITraceObject Members

		/// <summary>
		/// Interface members kept only for compatibility. In debug builds they raise Debug.Fail and
		/// then return empty or failure values.
		/// </summary>
		public bool GetVariable(int varIndex, out TraceVarInfo var)
		{
			var =  new TraceVarInfo();
            Debug.Fail("Don't use this method");
            return false;
		}

		public TraceVarInfo[] GetVariables()
		{
            Debug.Fail("Don't use this method");
            return null;
		}

		public int NumberOfVars
		{
			get
			{
                Debug.Fail("Don't use this method");
                return -1;
			}
		}

		public bool SetVariable(bool bOverwrite, params TraceVarInfo[] vars)
		{
            Debug.Fail("Don't use this method");
            return false;
		}

		public ITraceVar[] Variables
		{
			get
			{
                Debug.Fail("Don't use this method");
                return null;
			}
			set 
			{
                Debug.Fail("Don't use this method");
			}
		}

		#endregion // ITraceObject

        #region ILanguageModelProviderBuildPropertiesControl Members

        /// <summary>
        /// Build properties can be changed only for visualisation records; every other build option
        /// is disabled.
        /// </summary>
        public bool ShowPropertiesDialog
        {
            get { return ExcludeFromBuildEnabled; }
        }

        public bool ExcludeFromBuildEnabled
        {
            get { return _trRecord.bGenerateVisuCode; }
        }

        public bool ExternalEnabled
        {
            get { return false; }
        }

        public bool EnableSystemCallEnabled
        {
            get { return false; }
        }

        public bool LinkAlwaysEnabled
        {
            get { return false; }
        }

        public bool CompilerDefinesEnabled
        {
            get { return false; }
        }
        #endregion // ILanguageModelProviderBuildPropertiesControl Members

		#region IFindReplace Members

		/// <summary>
		/// Offers the trigger, trigger level and record condition as blocks at variable index -1,
		/// then one block per variable name at its list index. All positions go through
		/// EncodePosition, so Replace and GetContentString can decode them.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
            return Fun.ToArr(Fun.Join<SearchableTextBlock>(
                Fun.Tuple(STB(Record.stTriggerVariable, -1, InputPosition.Trigger), STB(Record.stTriggerLevel, -1, InputPosition.TriggerLevel), STB(Record.stCondition, -1, InputPosition.RecordCondition)),
                Fun.Map(STBFromVar, Fun.Zip(Fun.SeqI(0, 1, Record.VariableList.Count), Fun.Cast<ITraceVariable>(Record.VariableList)))
            ));
		}

        private static SearchableTextBlock STB(string stText, int nVar, InputPosition ip)
        {
            // Each block has one position at offset 0; the search adds the match offset within the
            // text, which DecodePosition later gives back as nTraceOffset.
            SearchableTextBlock stb = default(SearchableTextBlock);
            stb.Text = stText;
            stb.PositionIds = new long[] { EncodePosition(nVar, ip, 0) };
            stb.PositionOffsets = new int[1]; // zero
            return stb;
        }

        private static SearchableTextBlock STBFromVar(Pair<int, ITraceVariable> p)
        {
            return STB(p.second.stVariableName, p.first, InputPosition.Name);
        }

		/// <summary>
		/// Decodes the position and edits only the field it names. Positions that cannot be
		/// decoded, and variable indexes outside the list, leave everything unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
            int nVar;
            InputPosition ip;
            short nTraceOffset;
            if (!TraceObject.DecodePosition(nPosition, out nVar, out ip, out nTraceOffset))
            {
                return;
            }

            switch (ip)
            {
                case InputPosition.Trigger:
                    Record.stTriggerVariable = Rpl(Record.stTriggerVariable, nTraceOffset, nLength, stReplacement);
                    return;
                case InputPosition.TriggerLevel:
                    Record.stTriggerLevel = Rpl(Record.stTriggerLevel, nTraceOffset, nLength, stReplacement);
                    return;

                case InputPosition.RecordCondition:
                    Record.stCondition = Rpl(Record.stCondition, nTraceOffset, nLength, stReplacement);
                    return;
                case InputPosition.Name:
                    if (ip == InputPosition.Name && 0 <= nVar && nVar < Record.VariableList.Count)
                    {
                        ITraceVariable v = Record.VariableList[nVar];
                        v.stVariableName = Rpl(v.stVariableName, nTraceOffset, nLength, stReplacement);
                    }
                    return;
                default:
                    return;
            }
		}

        /// <summary>
        /// Replaces nLength characters at idx. For example, "abc.x" with idx 4, length 1 and "y"
        /// becomes "abc.y". A negative idx or a range past the end returns the text unchanged.
        /// </summary>
        private static string Rpl(string st, short idx, int nLength, string stReplacement)
        {
            if (idx < 0 || idx + nLength > st.Length)
                return st;

            return st.Substring(0, idx) + stReplacement + st.Substring(idx + nLength);
        }

		#endregion
        
        #region per trace call stuff
        // used to generate code for trace records
        public class PreparePouCreation
        {
            /// <summary>
            /// Per-call settings shared by GenerateCode and its helpers: the program name and task
            /// used for slot registration and unregistration, and the writer in which the program
            /// POU is built.
            /// </summary>
            public string name;
            public string taskName;
            public Guid guidTask;
            public Guid guidPOU;
            public StringWriter stringwriter;
            public XmlWriter xmlwriter;
        }
        #endregion // per trace call stuff
	}
	#endregion // information
}
