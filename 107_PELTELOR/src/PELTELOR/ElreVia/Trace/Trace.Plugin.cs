/*
 * Static helpers for trace configuration. They size the runtime sample buffer from the task
 * interval and the wanted duration, and build single-line IEC editors and input-assistant
 * categories that offer traceable variables. They find the application, device and tasks above a
 * trace object by walking parent GUIDs in the object manager, and pick graph colors that the
 * signals of a recording do not use yet. They also turn editor selection data into qualified
 * variable expressions and compare archivable objects by their serialized bytes. The only shared
 * state is the static read-only type-class arrays, the two converter fields and the color table.
 */
namespace PELTELOR.ElreVia.Trace
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Reflection;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.TraceObject;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.IECTextEditor;

	using PELTELOR.ElreVia.Trace.Obsolete;
	using PELTELOR.ElreVia.Trace.Obsolete.TableModel;
	using PELTELOR.ElreVia.Trace;
	
	#region Configuration

	//################################################################################################
	//												CONFIGURATION
	//################################################################################################

	internal static class ConfH
	{
		/// <summary>
		/// Type classes offered for ordinary trace variables, covering BOOL, TIME/LTIME, the signed
		/// and unsigned integers, and REAL/LREAL.
		/// </summary>
		public static readonly TypeClass[] PrimitiveTypeClasses =
		{
			TypeClass.TIME,
			TypeClass.LTIME,
			TypeClass.BOOL,
			TypeClass.INT,
			TypeClass.DINT,
			TypeClass.LINT,
			TypeClass.UINT,
			TypeClass.UDINT,
			TypeClass.ULINT,
			TypeClass.SINT,
			TypeClass.BYTE,
			TypeClass.REAL,
			TypeClass.LREAL
		};

		/// <summary>
		/// The same list as PrimitiveTypeClasses without REAL and LREAL.
		/// </summary>
		public static readonly TypeClass[] IntegralTypeClasses =
		{
			TypeClass.TIME,
			TypeClass.LTIME,
			TypeClass.BOOL,
			TypeClass.INT,
			TypeClass.DINT,
			TypeClass.LINT,
			TypeClass.UINT,
			TypeClass.UDINT,
			TypeClass.ULINT,
			TypeClass.SINT,
			TypeClass.BYTE
		};

		#region buffer size calculation

		/// <summary>
		/// The lower bound ui1 holds at least four refresh periods and never less than 2000000 µs.
		/// Without a trace manager, ui2 caps the count at 32767 divided by the variable size
		/// (minimum 4). Example: interval 1000, every 1st, refresh 100000 gives max(400000,
		/// 2000000), so ui1 = 2001. With maxVarSize 8, ui2 = 4095, and the result is max(10,
		/// min(2001, 4095)) = 2001. With a trace manager, only ui1 and the floor of 10 apply.
		/// </summary>
		public static uint RecRTSBufferSize (ulong ulTaskIntervalMicros, uint uiEveryNth,
											 ulong ulRefreshDurationMicros, uint uiMaxVarSize,
											 bool bTraceManager)
		{
			uint ui1 = MinBufferSize (ulTaskIntervalMicros, uiEveryNth, Math.Max (4 * ulRefreshDurationMicros, 2000000UL));
			uint ui2 = bTraceManager ? uint.MaxValue : (uint) (32767 / Math.Max (4u, uiMaxVarSize));
			return Math.Max (10u, Math.Min (ui1, ui2));
		}

		/// <summary>
		/// Returns the number of samples whose gaps of everyNth*interval span the duration. One is
		/// added because n samples cover only n-1 gaps. Example: interval 500, every 3rd, duration
		/// 10000 gives ceil(10000/1500) = 7, plus 1 = 8. A zero duration gives 0, and a count above
		/// uint.MaxValue throws. The zero-divisor asserts only run in debug builds.
		/// </summary>
		public static uint MinBufferSize (ulong ulTaskIntervalMicros, uint uiEveryNth, ulong ulDurationMicros)
		{
			System.Diagnostics.Debug.Assert (uiEveryNth != 0 && ulTaskIntervalMicros != 0);
			if (ulDurationMicros == 0) return 0;
			double d1 = uiEveryNth;
			double d2 = ulTaskIntervalMicros;
			double d = Math.Ceiling (ulDurationMicros / (d1 * d2)) + 1;
			if (d > uint.MaxValue)
				throw new ArgumentException ("MinBufferSize");
			return (uint) d;
		}

		/// <summary>
		/// Inverse of MinBufferSize: (samples-1)*everyNth*interval, so 2001 samples at 1000 µs,
		/// every 1st, give 2000000 µs. Zero samples return early because uiSamples - 1 would wrap
		/// around as a uint.
		/// </summary>
		public static double BufferDurationMicros (uint uiSamples, uint uiEveryNth, ulong ulTaskIntervalMicros)
		{
			Debug.Assert (uiEveryNth != 0 && ulTaskIntervalMicros != 0);
			if (uiSamples == 0)
				return 0;
			return ((double) (uiSamples - 1)) * uiEveryNth * ulTaskIntervalMicros;
		}

		#endregion

		// ReSharper disable once UnusedMethodReturnValue.Local
		public static string InvokeInputAssistant
			(int nProj, Guid gdApp, string stCategoryName, IEnumerable<TypeClass> typeClasses,
			 IInputAssistantCategory2 catParams, IWin32Window owner)
		{
			// Opens the input assistant on a variable category, plus the parameter category when
			// one is given, and returns whatever string the service's Invoke yields.
			IInputAssistantService ias = APEnvironment.CreateInputAssistantService ();
			Debug.Assert (ias != null);
			return
				ias.Invoke
					(CreateCategories (stCategoryName, typeClasses, catParams), null, null, null, null, null, nProj, gdApp,
					 owner);
		}

		public static IVariablesInputAssistantCategory CreateVarInputCategory
			(string stCategoryName, IEnumerable<TypeClass> typeClasses)
		{
			// Pointers are only offered when POINTER_TO is among the requested type classes;
			// FindFirstEqIdx returns -1 when it is absent.
			Boolean bPointersAllowed =
				(Fun.FindFirstEqIdx (TypeClass.POINTER_TO, typeClasses) != -1);
			IVariablesInputAssistantCategory cat = APEnvironment.CreateVariablesInputAssistantCategory ();
			cat.Name = stCategoryName;
			cat.SetFlag (CategoryFlags.showMarkedOnly, false);
			// The callback decides for each candidate variable whether the category lists it; see
			// VarCallback.
			cat.CallbackVariable = new VarCallback (bPointersAllowed).OnInputAssistantVariable;
			cat.typeClasses = Fun.ToArr (typeClasses);
			cat.SetFlag (CategoryFlags.useBoth, false);
			return cat;
		}

		public static IInputAssistantCategory2 CreateParamInputCategory()
		{
            IInputAssistantCategory2 cat = APEnvironment.CreateParameterInputAssistantCategory();
            cat.Name = Strings.TraceParameterCategory;
            return cat;
		}
		
		private static IInputAssistantCategory[] CreateCategories
			(string stCategoryName, IEnumerable<TypeClass> typeClasses, IInputAssistantCategory2 catParams)
		{
			// The array holds one entry, or two when parameters are given; the variable category
			// is always at index 0.
			IInputAssistantCategory[] cats = new IInputAssistantCategory[catParams==null ? 1 : 2];
			cats[0] = CreateVarInputCategory(stCategoryName, typeClasses);
			if (catParams!=null)
				cats[1] = catParams;
			return cats;
		}

		public static ISingleLineIECTextEditor6 CreateIECEditor
			(IMetaObject mo, Panel panel, EventHandler textChanged, Boolean bEnableIntelliSense,
			 string stCategoryName, IEnumerable<TypeClass> typeClasses)
		{
			// The lambda lets the IntelliSense callback rebuild the variable category each time it
			// runs, rather than reusing one instance.
			return CreateIECEditor(mo, panel, textChanged, bEnableIntelliSense,
			                       () => CreateCategories(stCategoryName, typeClasses, null));
		}

		public static ISingleLineIECTextEditor6 CreateIECEditor
			(IMetaObject mo, Panel panel, EventHandler textChanged, Boolean bEnableIntelliSense,
			 Fun0<IInputAssistantCategory[]> getIntelliSenseCategories)
		{
			ISingleLineIECTextEditor8 ed = APEnvironment.CreateSingleLineIECTextEditor ();
			ed.ConsiderIntelliSenseOptions = true;
			ed.AcceptsEnter = false;
			ed.AcceptsTab = false;
			ed.AcceptsEscape = false;
			// The editor itself carries no categories; IntelliSense items come only from the
			// callback installed below, and only when bEnableIntelliSense is set.
			ed.InputAssistantCategories = new IInputAssistantCategory[0];
			ed.Font = panel.Font;
			ed.BackColor = panel.BackColor;
			ed.ForeColor = panel.ForeColor;
			ed.Text = "";
			if (bEnableIntelliSense)
			{
				IntelliSenseCB cb = new IntelliSenseCB (mo, getIntelliSenseCategories);
				ed.SetIntelliSenseItemsCallback (cb.Callback);
			}
			ed.Control.Dock = DockStyle.Fill;
			ed.TextChanged += textChanged;
			// The caller's panel is changed: it turns white and gets one pixel of top padding
			// around the docked editor control.
			panel.BackColor = Color.White;
			panel.DockPadding.Top = 1;
			panel.Controls.Add(ed.Control);
			return ed;
		}

		/// <summary>
		/// Binds the edited meta object and the category factory, so the editor's IntelliSense
		/// request can be answered in the context of that object.
		/// </summary>
		private class IntelliSenseCB
		{
			private readonly IMetaObject m_mo;
			private readonly Fun0<IInputAssistantCategory[]> m_getCategories;

			public IntelliSenseCB (IMetaObject mo, Fun0<IInputAssistantCategory[]> getCategories)
			{
				m_mo = mo;
				m_getCategories = getCategories;
			}

			/// <summary>
			/// An empty, whitespace-only or "." path lists every item of the categories. Any other
			/// path is resolved with FindSubelements in the object's application. The builder's
			/// items for the path (with its leading dot removed) are then kept only when their name
			/// matches a found subelement, ignoring case, in subelement order. When no subelements
			/// are found, the list stays empty. Finally, non-selectable leaves are dropped and the
			/// rest are copied into three parallel arrays.
			/// </summary>
			public void Callback
				(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions,
				 out bool bIncludeKeywordsIfAppropriate)
			{
				bIncludeKeywordsIfAppropriate = false;
				IInputAssistantItem[] items = new IInputAssistantItem[0];
				if (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == ".")
				{
					IIntelliSenseBuilder iisb = APEnvironment.CreateIntelliSenseBuilder();
					iisb.Categories = m_getCategories();
					items = iisb.GetItems(stAccessPath, m_mo.ProjectHandle, m_mo.ObjectGuid);
				}
				else
				{
					IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
					Boolean bModified;
					FindSubelementsFlags fsf = 0;
					// matchCase applies to FindSubelements; the later match against builder item
					// names ignores case.
					fsf = FindSubelementsFlags.matchCase | FindSubelementsFlags.includeParent;
					String stTarget = stAccessPath;
					if (stTarget.StartsWith("."))
						stTarget = stTarget.Substring(1);
					Guid gdApp = ConfH.GetApplicationGuid(m_mo.ProjectHandle, m_mo.ObjectGuid);
					// The original path, still with its leading dot, goes to FindSubelements,
					// while stTarget goes to the builder.
					IIdentifierInfo[] iis = pcc.FindSubelements(gdApp, stAccessPath, fsf, out bModified);
					if (iis != null)
					{
						IIntelliSenseBuilder iisb = APEnvironment.CreateIntelliSenseBuilder();
						iisb.Categories = m_getCategories();
						items = iisb.GetItems(stTarget, m_mo.ProjectHandle, m_mo.ObjectGuid);
						LList<IInputAssistantItem> ls = new LList<IInputAssistantItem>();
						for (Int32 n = 0; n < iis.Length; n++)
						{
							foreach (IInputAssistantItem iai in items)
							{
								// The break keeps at most one builder item per subelement, even
								// when several items share that name.
								if (String.Equals(iai.Name, iis[n].Name, StringComparison.OrdinalIgnoreCase))
								{
									ls.Add(iai);
									break;
								}
							}
						}
						items = ls.ToArray();
					}
				}

				IList<IInputAssistantItem> selectableItems = GetSelectable(items);
				Int32 nItems = selectableItems.Count;
				icons = new Icon[nItems];
				texts = new String[nItems];
				descriptions = new String[nItems];
				for (Int32 n = 0; n != nItems; n++)
				{
					// Icons, texts and descriptions share the same index. A null comment becomes
					// an empty description.
					IInputAssistantItem2 iai = selectableItems[n] as IInputAssistantItem2;
					icons[n] = iai.Icon;
					texts[n] = iai.Name;
					if (iai.Comment != null)
						descriptions[n] = iai.Comment;
					else
						descriptions[n] = "";
				}
			}

			/// <summary>
			/// An item is kept when it can be picked itself or has child items, so nodes that can
			/// be expanded still appear.
			/// </summary>
			private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items)
			{
				List<IInputAssistantItem> selectableItems = new List<IInputAssistantItem>();
				foreach (IInputAssistantItem item in items)
				{
					if (item.Selectable || item.GetItems().Length != 0)
					{
						selectableItems.Add(item);
					}
				}
				return selectableItems;
			}
		}

		private class VarCallback
		{
			Boolean m_bAllowPointers;

			public VarCallback(Boolean bAllowPointers)
			{
				m_bAllowPointers = bAllowPointers;
			}

			public Boolean OnInputAssistantVariable
				(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel,
				 ISignature signCurrent)
			{
				// A variable is shown when it is not hidden and is not a pointer, unless pointers
				// were allowed. For example, a POINTER TO INT variable appears only when
				// POINTER_TO was requested.
				return ((m_bAllowPointers || !(variable.Type is IPointerType))
				        && !variable.GetFlag (VarFlag.hidden));
			}
		}


		/// <summary>
		/// Returns the GUID of the nearest application at or above the object, or Guid.Empty.
		/// </summary>
		public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
		{
			return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
		}

		/// <summary>
		/// The check starts with the object itself and then follows ParentObjectGuid upward. It
		/// returns the first object whose ObjectType is assignable to t, or Guid.Empty once the
		/// root is passed without a match.
		/// </summary>
		private static Guid GetParentObjectOfType(int nProjectHandle, Guid gdObject, Type t)
		{
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			while (!t.IsAssignableFrom(mo.ObjectType))
			{
				if (mo.ParentObjectGuid == Guid.Empty)
					return Guid.Empty;
				mo = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
			}
			return mo.ObjectGuid;
		}

		/// <summary>
		/// Parse failure returns 0, which cannot be told apart from a literal "0".
		/// </summary>
		public static UInt32 ParseToUInt (string stValue)
		{
			UInt32 ui;
			if (!ParseUInt (stValue, out ui))
				return 0;
			return ui;
		}

		public static Boolean ParseUInt (string stValue, out UInt32 ui)
		{
			// NumberStyles.None accepts digits only, so " 5", "+5", "1,000" and values above
			// 4294967295 all fail.
			return UInt32.TryParse(stValue, NumberStyles.None, NumberFormatInfo.InvariantInfo, out ui);
		}

		#region IEC literal conversions

		// ReSharper disable InconsistentNaming
		private static readonly IConverterToIEC s_converterToIEC = null; // null works as CmpTrace object has no OEM
		private static readonly IConverterFromIEC s_converterFromIEC = null; // null works as CmpTrace object has no OEM
		// ReSharper restore InconsistentNaming

		public static string ConvertToIEC (object o, TypeClass tc)
		{
			return s_converterToIEC.GetLiteralText (o, tc);
		}

		/// <summary>
		/// A parsed literal of any CLR numeric type is widened to double; 64-bit values beyond 2^53
		/// are rounded to the nearest double. A non-numeric literal value or any thrown exception
		/// sets bError and returns 0.
		/// </summary>
		public static double ConvertFromIEC (string stValue, out Boolean bError)
		{
			bError = false;
			try
			{
				object oValue;
				TypeClass tc;
				s_converterFromIEC.GetLiteralValue (stValue, out oValue, out tc);
				if (oValue is ulong) return (ulong) oValue;
				if (oValue is long) return (long) oValue;
				if (oValue is float) return (float) oValue;
				if (oValue is double) return (double) oValue;
				if (oValue is short) return (short) oValue;
				if (oValue is ushort) return (ushort) oValue;
				if (oValue is int) return (int) oValue;
				if (oValue is uint) return (uint) oValue;
				if (oValue is sbyte) return (sbyte) oValue;
				if (oValue is byte) return (byte) oValue;
				bError = true;
				return 0;
			}
			catch
			{
				bError = true;
				return 0;
			}
		}

		#endregion

		#region color

		/// <summary>
		/// Creates the variable through the trace object, then colors it as the overload below
		/// does.
		/// </summary>
		public static TraceSignal CreateNewTraceSignal(ITraceObject5 tro, TraceRec tr)
		{
			return CreateNewTraceSignal(tro.CreateTraceVariable(), tr);
		}

		public static TraceSignal CreateNewTraceSignal(ITraceVariable itv, TraceRec tr)
		{
			// The signal's initial color is kept if it is still free, otherwise it is replaced by
			// the first free color in the table.
			TraceSignal ts = new TraceSignal(itv, tr.MicroSeconds);
			ts.nGraphColor = GetUniqueColor(tr, ts.nGraphColor).ToArgb();
			return ts;
		}

		private static bool IsUniqueColor(TraceRec tr, int argbColor)
		{
			// A color counts as unique only when it is in the color table and no signal of the
			// recording uses it, so a preferred color from outside the table is always replaced.
			return Fun.Exists(s_colorTable, color => color.ToArgb() == argbColor)
				&& !Fun.Exists(tr.Signals, ts => ts.nGraphColor == argbColor);
		}

		public static Color GetUniqueColor (TraceRec tr)
		{
			return GetUniqueColor (tr, null);
		}

		public static Color GetUniqueColor (TraceRec tr, int? preferredColor)
		{
			// Example: Red is preferred but already used, Blue is free, so the result is Blue. If
			// every table color is taken, Blue is returned and colors start to repeat.
			if (preferredColor.HasValue && IsUniqueColor(tr, preferredColor.Value))
				return Color.FromArgb(preferredColor.Value);
			Color colRet = Color.Blue;
			foreach (Color col in s_colorTable)
			{
				if (!Fun.Exists (tr.Signals, ts => ts.nGraphColor == col.ToArgb ()))
				{
					colRet = col;
					break;
				}
			}
			return colRet;
		}

		/// <summary>
		/// Same table scan, but it checks only the recording node's children that are
		/// VariableNodes; other child kinds never block a color.
		/// </summary>
		public static Color GetUniqueColor (RecordNode rn)
		{
			Color colRet = Color.Blue;
			foreach (Color col in s_colorTable)
			{
				bool bUnique = true;
				for (int l = 0; l < rn.ChildCount; l++)
				{
					VariableNode varn = rn.GetChild(l) as VariableNode;
					if (varn != null && varn.Signal.nGraphColor == col.ToArgb())
					{
						bUnique = false;
						break;
					}
				}
				if (bUnique)
				{
					colRet = col;
					break;
				}
			}
			return colRet;
		}

		/// <summary>
		/// Color table
		/// </summary>
		private static Color[] s_colorTable =
			{
			Color.Blue, 
			Color.FromArgb(0x228b22),//(Color.ForestGreen), 
			Color.Red,
			Color.FromArgb(0xff00ff),//(Color.Magenta), 
			Color.Orange, 
			Color.FromArgb(0xff8c69),//(Color.Salmon), 
			Color.FromArgb(0x696969),//(Color.DimGray), 
			Color.FromArgb(0x40e0d0),//(Color.Turquoise), 
			Color.Chocolate,
			Color.FromArgb(0x00ffff),//(Color.Cyan), 
			Color.Green,
			Color.FromArgb(0xdeb887),//(Color.BurlyWood),
			Color.Brown, 
			Color.FromArgb(0x48d1cc),//(Color.MediumTurquoise),
			Color.Maroon,
			Color.FromArgb(0xa52a2a),//(Color.Brown),
			Color.BlueViolet
		};
		#endregion

		#region task handling

		/// <summary>
		/// Collects the names of the non-idle tasks of the trace's parent object. When the device's
		/// target settings enable the trace manager, it also adds the comma-separated, trimmed
		/// system task names. If the parent is not an application, only the system task names can
		/// appear.
		/// </summary>
		public static List<string> GetTaskNames(IMetaObject mo)
		{
			List<string> names = new List<string> (
				Fun.Map(to => to.Name, String.Empty, ApplicationTasks (mo)));
			IDeviceObject devo = GetDeviceObject(mo);
			if (devo != null)
			{
				ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devo.DeviceIdentification);
				if (LocalTargetSettings.Tracemanager.GetBoolValue(ts))
				{
					string st = LocalTargetSettings.SystemTasks.GetStringValue(ts);
					// An empty setting is skipped so that Split does not add a single empty name.
					if (st != String.Empty)
					{
						foreach (string stTask in st.Split(','))
						{
							names.Add(stTask.Trim());
						}
					}
				}
			}
			return names;
		}

		public static Boolean IsTaskDefined(IMetaObject moTrace, string stTaskName)
		{
			// Matches against both application and system task names, ignoring case under the
			// invariant culture.
			return Fun.Exists(GetTaskNames(moTrace), st => StrEqI(stTaskName, st));
		}

		public static ITaskObject FindTaskByName(IMetaObject moTrace, string stTaskName)
		{
			// Only application tasks are searched, so a system task name yields null;
			// TaskIntervalMicros then takes its device path.
			return Fun.Find(to => StrEqI(stTaskName, to.Name), ApplicationTasks (moTrace));
		}

		public static ulong? TaskIntervalMicros (IMetaObject moTrace, string stTaskName)
		{
			// ReSharper disable once SuggestVarOrType_SimpleTypes
			ITaskObject to = FindTaskByName (moTrace, stTaskName);
			return TaskIntervalMicros (moTrace.ProjectHandle, moTrace.ObjectGuid, stTaskName, to);
		}

		/// <summary>
		/// For an application task, the checker of the parent task configuration evaluates the
		/// interval. TimeSpan ticks are 100 ns, so 10 ms = 100000 ticks gives 10000 µs. The result
		/// is null if the interval is unknown or cannot be evaluated. Without a task object, the
		/// nearest device at or above gdObj is found and the first system-task cycle time provider
		/// is asked; with no device or no provider, the result is null.
		/// </summary>
		public static ulong? TaskIntervalMicros (int nProj, Guid gdObj, string stTaskName, ITaskObject to)
		{
			if (to != null)
			{
				ITaskChecker4 tc = (ITaskChecker4) ((ITaskConfigObject) GetParentObject (to)).Checker;
				TimeSpan ts;
				string stRemark;
				if (tc.HasKnownInterval (to) &&
				    tc.EvaluateTaskInterval (to, out ts, out stRemark))
					return (ulong) ts.Ticks/10; // TimeSpan.TicksPerMicrosecond
				return null;
			}
			IMetaObjectStub dev = GetDeviceObjectStub (nProj, gdObj);
			if (dev != null)
			{
				Guid gd = dev.ObjectGuid;
				ISystemTaskCycleTimeProvider stctp = APEnvironment.TryCreateFirstSystemTaskCycleTimeProvider ();
				if (stctp != null)
				{
					return stctp.GetCycleTimeMicros (nProj, gd, stTaskName);
				}
			}
			return null;
		}

		private static IObject GetParentObject(IObject o)
		{
			// Loads the object's parent for reading, used here to reach the owning task
			// configuration and its checker.
			return APEnvironment.ObjectMgr.GetObjectToRead(o.MetaObject.ProjectHandle, o.MetaObject.ParentObjectGuid).Object;
		}

		#endregion

		#region helpers
		public static bool StrEqI (string stA, string stB)
		{
			return string.Compare (stA, stB, StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		// ReSharper disable once InconsistentNaming
		internal static IDeviceObject GetDeviceObject (IMetaObject moTrace)
		{
			int nProject = moTrace.ProjectHandle;
			Guid gdParent = moTrace.ParentObjectGuid;
			while (gdParent != Guid.Empty)
			{
				IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub (nProject, gdParent);
				if (typeof (IDeviceObject).IsAssignableFrom (parentStub.ObjectType))
				{
					IObject parento = APEnvironment.ObjectMgr.GetObjectToRead (nProject, gdParent).Object;
					return parento as IDeviceObject;
				}
				gdParent = parentStub.ParentObjectGuid;
			}
			return null;
		}

		private static IMetaObjectStub GetDeviceObjectStub (int nProj, Guid gdObj)
		{
			Guid gdCurrent = gdObj;
			while (gdCurrent != Guid.Empty)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub (nProj, gdCurrent);
				if (typeof (IDeviceObject).IsAssignableFrom (stub.ObjectType))
					return stub;
				gdCurrent = stub.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// The result is empty unless gdApp is an application. Only task configurations that are
		/// direct children of it are read, and idle tasks are left out.
		/// </summary>
		internal static IEnumerable<ITaskObject> ApplicationTasks (int nProj, Guid gdApp)
		{
			List<ITaskObject> ls = new List<ITaskObject>();
			IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
			if (typeof(IApplicationObject).IsAssignableFrom(moApp.ObjectType))
			{
				foreach (Guid gdSub in APEnvironment.ObjectMgr.GetObjectToRead(nProj,gdApp).SubObjectGuids)
				{
					IMetaObjectStub subo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdSub);
					if (typeof(ITaskConfigObject).IsAssignableFrom(subo.ObjectType))
					{
						foreach (ITaskObject to in
							((ITaskConfigObject) APEnvironment.ObjectMgr.GetObjectToRead (nProj, gdSub).Object).Tasks)
						{
							if (to.KindOf != KindOfTask.idle)
							{
								ls.Add(to);
							}
						}
					}
				}
			}
			return ls;
		}

		private static IEnumerable<ITaskObject> ApplicationTasks(IMetaObject mo)
		{
			// Treats the object's parent as the application, so a trace must sit directly below
			// its application for its tasks to be found.
			return ApplicationTasks(mo.ProjectHandle, mo.ParentObjectGuid);
		}

		#endregion

		/// <summary>
		/// Rejects expressions that do not resolve to a variable, and pointer and reference types.
		/// With the trace manager, a property must also carry the monitoring attribute with the
		/// value for variable or call. On success t is the resolved type and stErrorMsg is empty.
		/// </summary>
		public static Boolean IsTraceVariable
			(IMetaObject moTrace, string stVarName, Boolean bTraceManagerUsed, out IType t, out string stErrorMsg)
		{
			t = null;
			IIECExprInfo info = Helper.GetExprInfoPre(moTrace, stVarName);
			if ((info == null) || (info.Var == null) || (info.Type is IPointerType) || (info.Type is IReferenceType))
			{
				stErrorMsg = Strings.NotATraceVariable;
				return false;
			}
			// for TraceManager: properties need the monitoring attribute with value variable or call
			string stAttr = CompileAttributes.ATTRIBUTE_MONITORING;
			string stAVar = CompileAttributes.ATTRIBUTEVALUE_VARIABLE;
			string stACall = CompileAttributes.ATTRIBUTEVALUE_CALL;
			if (bTraceManagerUsed && info.IsProperty)
			{
				if (!info.Var.HasAttribute(stAttr) || (info.Var.GetAttributeValue(stAttr) != stAVar && info.Var.GetAttributeValue(stAttr) != stACall))
				{
					stErrorMsg = Strings.MonitoringAttributeMissing;
					return false;
				}
			}
			t = info.Type;
			stErrorMsg = "";
			return true;
		}
		
		/// <summary>
		/// Only applies when the resolution is milliseconds (bMicroSeconds false). An interval of
		/// 1000 µs or less warns that the resolution is too low, and an interval such as 1500 warns
		/// that it is not a multiple of 1000. An interval of 2000 gives "", and with microsecond
		/// resolution the result is always "".
		/// </summary>
		public static String GetResolutionWarning(UInt64 ulTaskIntervalMicros, Boolean bMicroSeconds)
		{
			if (!bMicroSeconds && ulTaskIntervalMicros <= 1000)
				return String.Format(Strings.Wrn_ResolutionTooLow_1, ulTaskIntervalMicros.ToString(NumberFormatInfo.InvariantInfo));
			if (!bMicroSeconds && ulTaskIntervalMicros % 1000 != 0)
				return String.Format(Strings.Wrn_IntervalNotMultipleOfResolution_1, ulTaskIntervalMicros.ToString(NumberFormatInfo.InvariantInfo));
			return "";
		}
		
		// ReSharper disable once UnusedMember.Global
		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once UnusedParameter.Global
		public static Boolean GetQualifiedExpressionFromSelectionData
			(IDataObject dataObject, out string stQualifiedExpression)
		{
			stQualifiedExpression = "";
			IPreCompileContext pcc;
			OnlineState onlineState;
			IEnumerable<Tuple<ISignature,IVariable>> ls = GetVarsFromSelectionData(dataObject, out pcc, out onlineState);
			if (ls==null || Fun.IsEmpty(ls))
				return false;
			// Only the first variable found at the selection is qualified; any others are ignored.
			Tuple<ISignature, IVariable> pair = Fun.First(ls);
			return GetQualifiedExpression (onlineState, pcc, pair.Item1, pair.Item2, out stQualifiedExpression);
		}
		
		public static IEnumerable<Tuple<ISignature,IVariable>> GetVarsFromSelectionData
			(IDataObject dataObject,
			out IPreCompileContext pcc,
			out OnlineState onlineState)
		{
			string stExpression;
			Guid gdObj;
			if (GetSelectionFromDataObject(dataObject, out stExpression, out gdObj, out pcc, out onlineState))
			{
				return GetVarsForExpression(pcc,gdObj,stExpression);
			}
			return new List<Tuple<ISignature, IVariable>>();
		}

		public static IEnumerable<Tuple<ISignature,IVariable>> GetVarsForExpression(IPreCompileContext pcc, Guid gdObj, string stExpression)
		{
			// If the scope does not implement IPrecompileScope5, an empty list is returned rather
			// than null.
			IPrecompileScope5 psc5 = pcc.CreatePrecompileScope(gdObj) as IPrecompileScope5;
			if (psc5==null)
				return new List<Tuple<ISignature, IVariable>>();
			IIdentifierInfo[] infos = psc5.GetIdentifierInfo(stExpression);
			if (infos==null)
				return new List<Tuple<ISignature, IVariable>>();
			// The query is evaluated lazily; entries without a signature or variable are dropped.
			return infos
				.Where(info => info.Signature!=null && info.Variable!=null)
				.Select(info => Tuple.Create<ISignature,IVariable>(info.Signature,info.Variable));
		}

		/// <summary>
		/// The prefix is the online instance path when one is known. Otherwise it is the name of
		/// the signature's object in the primary project, and the result is false when that object
		/// does not exist. Example: "PLC_PRG" and a variable named nCounter give
		/// "PLC_PRG.nCounter", using the variable's OrgName.
		/// </summary>
		public static Boolean GetQualifiedExpression
			(OnlineState onlineState, IPreCompileContext pcc, ISignature sig, IVariable var,  out string stQualifiedExpression)
		{
			Debug.Assert(pcc!=null && sig !=null && var!=null);
			string stInstancePath = "";
			if (onlineState.InstancePath != null)
				stInstancePath = onlineState.InstancePath;
			else
			{
				int nProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				Guid gd = sig.ObjectGuid;
				if (!APEnvironment.ObjectMgr.ExistsObject(nProj, gd))
				{
					stQualifiedExpression = "";
					return false;
				}
				stInstancePath = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd).Name;
			}
			stQualifiedExpression = String.Format("{0}.{1}", stInstancePath, var.OrgName);
			return true;
		}
		/// <summary>
		/// The clipboard text must have exactly six ';'-separated fields: project handle, object
		/// GUID, position, nMulInd, online application GUID, and instance path, where "(null)"
		/// means none. A missing field or one that does not parse gives false.
		/// </summary>
		public static Boolean GetSelectionFromDataObject
			(IDataObject dataObject,
			out string stExpression,
			out Guid gdObj,
			out IPreCompileContext pcc,
			out OnlineState onlineState)
		{
			stExpression = null;
			gdObj = Guid.Empty;
			pcc = null;
			// Every out value is set before any early return, so callers see empty values on
			// failure.
			onlineState.InstancePath = null;
			onlineState.OnlineApplication = Guid.Empty;

			if (dataObject != null && dataObject.GetDataPresent("AP_EditorSelectionData"))
			{
				try
				{
					string stData = (string)dataObject.GetData("AP_EditorSelectionData");
					string[] stCompnts = stData.Split(';');

					int nProj = -1;
					int nMulInd = 0;
					long lPos;

					if (stCompnts.Length != 6 || !Int32.TryParse(stCompnts[0], out nProj) || !Guid.TryParse(stCompnts[1], out gdObj) ||
						!Int64.TryParse(stCompnts[2], out lPos) || !Int32.TryParse(stCompnts[3], out nMulInd) || !Guid.TryParse(stCompnts[4], out onlineState.OnlineApplication))
					{
						return false;
					}

					onlineState.InstancePath = stCompnts[5]; if (onlineState.InstancePath == "(null)") onlineState.InstancePath = null;

					long lLine; short nElement;
					// A negative nMulInd is made positive and subtracted from the element part of
					// the position. For example, element 10 with nMulInd -3 becomes element 7 with
					// nMulInd 3.
					if (nMulInd < 0)
					{
						nMulInd = -nMulInd;
						PositionHelper.SplitPosition (lPos, out lLine, out nElement);
						nElement -= (short)nMulInd;
						lPos = PositionHelper.CombinePosition (lLine, nElement);
					}
					PositionHelper.SplitPosition (lPos, out lLine, out nElement);
					SourcePosition position = new SourcePosition(nProj, gdObj, lLine, nElement, (short)nMulInd);
					// The text of the expression found at the position is preferred; failing that,
					// the object's content string at the position is used whenever a precompile
					// context came back.
					IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(position, WhatToFind.expression, out pcc);
					if (expr != null)
					{
						stExpression = expr.ToString();
						return true;
					}
					if (pcc != null)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj);
						Debug.Assert(mo != null);
						IObject oj = mo.Object;
						Debug.Assert(oj != null);
						stExpression = oj.GetContentString(ref lPos, ref nMulInd, true);
						return true;
					}
				}
				catch { }
			}
			// Reached on a missing format, no expression and no context, or any exception
			// swallowed above.
			return false;
		}

		/// <summary>
		/// Two objects count as equal when their binary archives, written with Unicode encoding,
		/// match byte for byte, so field order and every saved value matter.
		/// </summary>
		internal static bool ObjectsAreEqualByGenericSerialization(IArchivable obj1, IArchivable obj2)
		{
			Debug.Assert(obj1 != null, "obj1 != null");
			Debug.Assert(obj2 != null, "obj2 != null");
			byte[] data1 = Serialize2Bytes(obj1);
			byte[] data2 = Serialize2Bytes(obj2);
			return data1.SequenceEqual(data2);
		}

		private static byte[] Serialize2Bytes(IArchivable obj)
		{
			Debug.Assert(obj != null, "obj != null");
			// Each call writes into a fresh stream, and its contents are returned as a single
			// array for the comparison.
			ChunkedMemoryStream s = new ChunkedMemoryStream();
			IArchiveWriter w = APEnvironment.CreateBinaryArchiveWriter();
			w.Initialize(s, System.Text.Encoding.Unicode);
			w.Save(obj);
			byte[] data = s.ToArray();
			return data;
		}
	}

	#endregion
}
