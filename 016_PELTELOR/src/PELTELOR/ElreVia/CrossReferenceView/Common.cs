/*
 * Serves the cross-reference and call-tree views. It reads the current editor selection, resolves
 * it to a signature and variable by their precompile ids, and passes the result to whichever view
 * OpenView returns. One static SelectedElementTracker is shared by
 * RecordCurrentSelectionForAutoUpdate and UpdateContextInformationForCurrentSelection. Recording
 * therefore sets the baseline that a later automatic update compares against, and an unchanged
 * selection returns early. Other helpers yield precompile contexts, walk the object tree for
 * application paths and application or device names, test the keyboard state through user32, and
 * gather signature/variable id pairs for instance paths with VariableVisitor.
 */
using System.Linq;
using System.Diagnostics;
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Views;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.ControlsContrib;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Very common class")]
	[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "PELTELOR.ElreVia.Core.Trace.CmnTrace.EnteringMethod(System.String,System.String)", Justification = "We don't have this line here in Release mode, so we don't need to mess with resource strings in this very low level logging line.")]
	internal class Common
	{
		/// <summary>
		/// Collects (signature precompile id, variable precompile id) pairs for each variable the
		/// language-model utilities report while walking an expression.
		/// </summary>
		internal class VariableVisitor
			: IVariableVisitor
		{
			/// <summary>
			/// The flag picks how visit obtains the ids. True resolves each variable by name in its
			/// scope; false reads the ids already stored on the expression node.
			/// </summary>
			public VariableVisitor(bool needsTypification)
			{
				_needsTypification = needsTypification;
			}

			/// <summary>
			/// First thing we need to make sure is that the given expression is already type checked.
			/// Otherwise we need to typecheck it on call.
            /// The last visited variable is not part of the returned array.
			/// </summary>
			public static Tuple<int, int>[] GetInstances(ISignature4 sign, IExprement expr, IPreCompileContext9 precom, bool needsTypification, bool dropLastVar = true)
			{
				// Callers get an empty array, never null, when an argument is null or the
				// utilities lack IPreCompileUtilities6.
				Tuple<int, int>[] ret = new Tuple<int, int>[0];
				
				if (null == expr || null == precom) return ret;

				var lmu = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6;
				if (null == lmu) return ret;
				
				VariableVisitor visitor = new VariableVisitor(needsTypification);
				lmu.VisitAllVariables(visitor, sign, precom, expr);

				// Drops the last recorded pair; for example, three pairs yield the first two. With
				// no pairs, Take(-1) yields nothing. Count() runs a separate pass over the list
				// before Take reads it.
				return visitor.Instances.Take(visitor.Instances.Count() - 1).ToArray();
			}

			/// <summary>
			/// Lazily yields the pairs held in the list at the time of enumeration.
			/// </summary>
			public IEnumerable<Tuple<int, int>> Instances
			{
				get
				{
					foreach (var tup in _signVarTuples)
					{
						yield return tup;
					}
				}
			}

			#region IVariableVisitor Members

			/// <summary>
			/// Both ids start at -1, and a pair is stored only if both were found. Unresolved
			/// variables are therefore skipped, and the pair GetInstances drops is the last one
			/// actually recorded.
			/// </summary>
			public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
			{
				int varPcId = -1;
				int signPcId = -1;
				// The declaration must resolve to an ISignature6 and an IVariable4, because only
				// those expose PrecompileId. Any other result leaves both ids at -1.
				if (_needsTypification)
				{
					IVariable var;
					ISignature sign;
					IPrecompileScope scp;
					if (scope.FindDeclaration(variable.Name, out var, out sign, out scp)
						&& null != sign
						&& sign is ISignature6
						&& null != var
						&& var is IVariable4)
					{
						signPcId = (sign as ISignature6).PrecompileId;
						varPcId = (var as IVariable4).PrecompileId;
					}
				}
				else if (variable is IVariableExpression3)
				{
					IVariableExpression3 vex = (IVariableExpression3)variable;
					signPcId = vex.PrecompileSignatureId;
					varPcId = vex.PrecompileVariableId;

				}

				if (signPcId != -1 && varPcId != -1)
				{
					_signVarTuples.Add(new Tuple<int, int>(signPcId, varPcId));
				}
			}
			#endregion

			private bool _needsTypification;

			/// <summary>
			/// Filled by visit and read only through Instances.
			/// </summary>
			private LList<Tuple<int, int>> _signVarTuples = new LList<Tuple<int, int>>();
		}
		
		#region Constants

		/// <summary>
		/// Fixed identifiers for the two command categories and the two views; OpenView in
		/// UpdateContextInformationForCurrentSelection takes one of the view ids.
		/// </summary>
		public static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
		public static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

		public static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
		public static readonly Guid GUID_CALLTREEVIEW = new Guid("{06AACA20-35B4-45C6-A564-394BB9445F4D}");

		#endregion

		#region enums

		/// <summary>
		/// These values, 0 to 8, are positions in Columns, so a column must be added or moved in
		/// both places in the same order.
		/// </summary>
		internal enum COLUMN_INDEXES
		{
			NAME = 0,
			POU,
			VARIABLE,
			ACCESS,
			TYPE,
			ADDRESS,
			LOCATION,
			OBJECT,
			COMMENT,
		}

		internal static readonly string[] Columns = new string[] 
		{ 
			Strings.Name,
			Strings.POU,
			Strings.Variable,
			Strings.Access,
			Strings.Type,
			Strings.Address,
			Strings.Location,
			Strings.Object,
			Strings.Comment,
		};

		/// <summary>
		/// Kept in step with CALLTREE_COLUMN_INDICES: Name at 0, Location at 1.
		/// </summary>
		internal static readonly string[] CallTree_Columns = new string[] 
		{ 
			Strings.Name,
			Strings.Location			
		};

		internal enum CALLTREE_COLUMN_INDICES
		{
			NAME = 0,
			LOCATION
		}
		#endregion

		#region AnyKeyDown helper

		/// <summary>
		/// The first 8 entries of the 256-entry virtual-key array are skipped, and the high bit
		/// (0x80) of each remaining entry marks a key held down.
		/// </summary>
		const Int32 MOUSE_STATES = 8;
		const byte KEY_PRESS_MASK = 0x80;
		const int KEY_STATE_BUFFER_SIZE = 256;

		[DllImport("user32.dll", EntryPoint = "GetKeyboardState", SetLastError = true)]
		static extern bool NativeGetKeyboardState([Out] byte[] keyStates);

		/// <summary>
		/// Reports whether any key past the skipped entries is down. If the native call throws, the
		/// method answers true. If it returns false without throwing, the buffer stays all zero and
		/// the answer is false.
		/// </summary>
		internal static bool AnyKeyDown()
		{
			byte[] keyStates = new byte[KEY_STATE_BUFFER_SIZE];
			try
			{
				// The native call runs in every build; only the check of its result is
				// compiled out of Release builds.
				bool gotKeyStates = NativeGetKeyboardState(keyStates);
				System.Diagnostics.Debug.Assert(gotKeyStates);
			}
			catch
			{
				return true;
			}
			
			return keyStates.Skip(MOUSE_STATES)
				.Any(s => (s & KEY_PRESS_MASK) != 0);
		}
		#endregion

		#region PreCom Context Helper
		/// <summary>
		/// A lazy iterator, so the primary-project check runs when enumeration starts, not when the
		/// method is called. It yields nothing when there is no primary project.
		/// </summary>
		internal static IEnumerable<IPreCompileContext> GetPrecompileContexts()
		{
			if (null != APEnvironment.Engine.Projects.PrimaryProject)
			{
				var contexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false);
				foreach (var context in contexts)
				{
					yield return context;
				}

				// Library contexts follow the project contexts. A library is kept only if its
				// first signature is an ISignature6 that is not a compiled library object, and
				// libraries without signatures are skipped.
				var libcontexts = APEnvironment.LanguageModelMgr.LibraryContexts;
				foreach (var context in libcontexts)
				{
					// only include "normal" libraries
					var sigs = context.AllSignatures;
					if (null == sigs || sigs.Length < 1) continue;

					var sigs6=sigs[0] as ISignature6;
					if (null == sigs6) continue;
					if (sigs6.IsCompiledLibraryObject) continue;

					yield return context;
				}
			}
		}
		#endregion PreCom Context Helper

		#region Misc Helper

		/// <summary>
		/// Returns null rather than an empty sequence when no IPrecompileScope5 or identifier info
		/// is available, so callers must test for null. The result is lazy.
		/// </summary>
		static internal IEnumerable<Tuple<ISignature6, IVariable4>> GetSymbolsForString(IPreCompileContext precom, Guid objectGuid, string expression)
		{
			var pre = precom.CreatePrecompileScope(objectGuid) as IPrecompileScope5;
			if (null == pre) return null;

			var idfinfo = pre.GetIdentifierInfo(expression);
			if (null == idfinfo) return null;

			// Keeps entries whose signature is an ISignature6 and whose variable is either absent
			// or an IVariable4, so Item2 of a tuple can be null.
			return
				idfinfo
				.Where(info => info.Signature is ISignature6
					&& (null == info.Variable || info.Variable is IVariable4))
				.Select(info => new Tuple<ISignature6, IVariable4>(info.Signature as ISignature6, info.Variable as IVariable4));
		}

		/// <summary>
		/// Tries an expression selection first, then falls back to the plain string selection.
		/// stringExpression is cleared whenever no identifier info can be found for it, and
		/// identifierInfo stays null in every path that does not find at least one entry.
		/// </summary>
		static internal void GetSelection(out IExpression6 expFound, out string stringExpression, out Guid objectGuid, out IIdentifierInfo[] identifierInfo)
		{
			objectGuid = Guid.Empty;
			identifierInfo = null;

			IPreCompileContext precompileContext;
			APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.EXPRESSION, out expFound, out stringExpression, out objectGuid, out precompileContext);
			// Fallback path: the overload without an expression out-parameter fills only the text,
			// object guid and context.
			if (null == expFound)
			{
				// No expression found, sorry.
                // Maybe we have a selection on another kind of document.
				APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.EXPRESSION, out stringExpression, out objectGuid, out precompileContext);
				
				if (null == stringExpression)
				{
					stringExpression = string.Empty;
				}

				// Without a precompile context the text cannot be resolved, so it is cleared and
				// identifierInfo stays null.
				if (null == precompileContext)
				{
					stringExpression = string.Empty;
				}
				else
				{
					// The "as" cast gives null when the result is not an IIdentifierInfo array,
					// which is treated the same as nothing found.
					identifierInfo = precompileContext.GetIdentifierInfo(objectGuid, stringExpression) as IIdentifierInfo[];

					if (null == identifierInfo || identifierInfo.Length < 1)
					{
						stringExpression = string.Empty;
						return;
					}
				}
			}
			else if (null != precompileContext)
			{
				IIdentifierInfo[] info = precompileContext.GetIdentifierInfo(objectGuid, stringExpression) as IIdentifierInfo[];

				if (null == info || info.Length < 1)
				{
					stringExpression = string.Empty;
				}
				else
				{
                    identifierInfo = info;
				}
			}
		}

        static internal void GetSelectionFromString(string selectionString, out string expression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            System.Int32 offset;
            // The offset within the selection string is read but not used.
            APEnvironment.BrowserCommandHelper.GetSelectionFromSelectionString(selectionString, out expression, out offset, out objectGuid, out pcc);
        }

		internal static void InvokeInPrimaryThread(Action a)
		{
			APEnvironment.Engine.InvokeInPrimaryThread(a, null, true);
		}

		#region Automatic tracking of current selection

		/// <summary>
		/// Single shared instance; its last-query state persists across calls from both the record
		/// and the update entry points.
		/// </summary>
		static SelectedElementTracker _selectedElement = new SelectedElementTracker();

		internal class SelectedElementTracker
		{
			/// <summary>
			/// With auto false, hasChanged is always true. With auto true, an expression counts as
			/// changed when its ToString text differs with an exact compare, or when its containing
			/// guid differs.
			/// </summary>
			public void GetAndTrackEditorSelection(bool auto, out IExpression6 exprFound, out string stringExpression, 
				out Guid containingSignGuid, out IIdentifierInfo[] identifierInfo, out bool hasChanged)
			{
				GetSelection(out exprFound, out stringExpression, out containingSignGuid, out identifierInfo);
				if (null != exprFound)
				{
					hasChanged = !auto ||
								  _lastQuery == null ||
								  _lastQuery.Value.expressionFound == null ||
								  _lastQuery.Value.expressionFound != exprFound.ToString()
								  || _lastQuery.Value.containingSignGuid != containingSignGuid;

					// In the expression branch the baseline is replaced only when a change was
					// detected.
					if (hasChanged) _lastQuery = new LastSelection(exprFound.ToString(), null, containingSignGuid);
				}
				else
				{
					// Plain text is compared ignoring case in the current culture. For example, a
					// baseline of "myVar" and a new selection of "MYVAR" in the same object count
					// as unchanged in auto mode.
					hasChanged = !auto ||
								  _lastQuery == null ||
								  _lastQuery.Value.stringExpression == null ||
								  !_lastQuery.Value.stringExpression.Equals(stringExpression, StringComparison.CurrentCultureIgnoreCase)
								  || _lastQuery.Value.containingSignGuid != containingSignGuid;

					// The text branch always overwrites the baseline with a null expression text.
					// A following expression selection then compares against null and counts as
					// changed.
					_lastQuery = new LastSelection(null, stringExpression, containingSignGuid);
				}
			}

			/// <summary>
			/// Both construction sites here set exactly one of the two strings, so a null field
			/// tells which branch recorded the selection.
			/// </summary>
			internal struct LastSelection
			{
				public string expressionFound;
				public string stringExpression;
				public Guid containingSignGuid;

				public LastSelection(string expressionFound, string stringExpression, Guid containingSignGuid)
				{
					this.expressionFound = expressionFound;
					this.stringExpression = stringExpression;
					this.containingSignGuid = containingSignGuid;
				}
			}

			/// <summary>
			/// Null until the first query; the first automatic query always reports a change.
			/// </summary>
			private LastSelection? _lastQuery;

            /// <summary>
            /// Runs a query in auto mode only to move the baseline; all outputs are discarded.
            /// </summary>
            public void Track()
            {
                var auto = true;
                IExpression6 exprFound;
                String str;
                Guid sign;
                IIdentifierInfo[] identifierInfo;
                bool hasChanged;
                GetAndTrackEditorSelection(auto, out exprFound, out str, out sign, out identifierInfo, out hasChanged);
            }
		}

		internal static void RecordCurrentSelectionForAutoUpdate()
		{
			_selectedElement.Track();
		}

		/// <summary>
		/// Resolves the selection to a signature id and variable id, opens the requested view and
		/// hands it either a resolved signature/variable or, for explicit requests only, the raw
		/// text.
		/// </summary>
		internal static void UpdateContextInformationForCurrentSelection(Guid guidOfView, bool auto)
		{
			#region Determination of facts
			IExpression6 exprFound;
			string variableString;
			Guid containingSignGuid;
			IIdentifierInfo[] identifierInfos;
			bool hasChanged;
			_selectedElement.GetAndTrackEditorSelection(auto, out exprFound, out variableString, out containingSignGuid, out identifierInfos, out hasChanged);
			// Only an automatic request can stop here, since auto false forces hasChanged true.
			if (!hasChanged) return;

			// -1 means unresolved; the branch at the end handles that case.
			int storageLocation = -1;
			int offset = -1;

			if (null != exprFound)
			{
				storageLocation = exprFound.PrecompileSignatureId;
				offset = exprFound.PrecompileVariableId;
				variableString = exprFound.ToString();
			}
			// Falls back to the first identifier info when there is no expression or the
			// expression has no signature id. Only that first entry is used, and a null signature
			// or variable leaves its id at -1.
			if (null == exprFound || -1 == storageLocation)
			{
				if (identifierInfos != null && identifierInfos.Any())
				{
					storageLocation = identifierInfos.First().Signature != null ? (identifierInfos.First().Signature as ISignature6).PrecompileId : -1;
					offset = identifierInfos.First().Variable != null ? (identifierInfos.First().Variable as IVariable4).PrecompileId : -1;
				}
			}
			#endregion 

			// The type of the returned view, not the guid, decides which branch below runs.
			IView viewWindow = APEnvironment.Engine.Frame.OpenView(guidOfView, null);
			if (viewWindow == null) return;

			if (-1 != storageLocation)
			{
				ISignature6 signatureHit = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(storageLocation);
                if (signatureHit == null)
                {
                    return;
                }

                // variableHit is null when the entry at offset is not an IVariable4.
                IVariable4 variableHit = signatureHit[offset] as IVariable4;

                if (viewWindow is CallTreeView)
                {
                    // A declaration signature is shown by qualified name, for example parent
                    // "FB_A" and signature "M" give "FB_A.M". If the parent is not found, nothing
                    // is shown.
                    if (signatureHit.POUType == Operator.DECL)
                    {
                        ISignature signParent = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(signatureHit.PrecompileParentId);
                        if (null != signParent)
                        {
                            (viewWindow as CallTreeView).ShowCallTree(string.Format("{0}.{1}", signParent.OrgName, signatureHit.OrgName));
                            return;
                        }
                    }
                    else if (signatureHit.POUType == Operator.Implicit)
                    {
                        // The context from this call is overwritten by FindSignature's out
                        // parameter; only the parent's name is used.
                        IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signatureHit);
                        ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(signatureHit.ParentObjectGuid, out context);
                        if (null != sig)
                        {
                            (viewWindow as CallTreeView).ShowCallTree(string.Format("{0}.{1}", sig.OrgName, signatureHit.OrgName));
                            return;
                        }
                    }
                    else if (variableHit != null && signatureHit.OrgName.Equals(variableHit.OrgName))
                    {
                        (viewWindow as CallTreeView).ShowCallTree(signatureHit.OrgName);
                        return;
                    }
                    else
                    {
                        (viewWindow as CallTreeView).ShowCallTree(new LList<Tuple<ISignature6, IVariable4>> { new Tuple<ISignature6, IVariable4>(signatureHit, variableHit) });
                        return;
                    }
                }
                else if (viewWindow is CrossReferenceView)
                {
                    // The entry always carries the resolved signature and variable; an instance
                    // path is added only when an expression is available.
                    var entry = new SearchEntry(signatureHit, variableHit);

                    if (null == exprFound && !string.IsNullOrEmpty(variableString))
                    {
                        // If only text was selected, the text is parsed as a statement, and its
                        // first statement is used if it is an expression statement.
                        var scan = APEnvironment.LanguageModelMgr.CreateScanner(variableString, false, false, false, false);
                        var parse = APEnvironment.LanguageModelMgr.CreateParser(scan);
                        var ast = parse.ParseStatement();
                        if (null != ast && null != ast.Statements && ast.Statements.Length > 0
                            && ast.Statements[0] is IExpressionStatement)
                        {
                            exprFound = ((IExpressionStatement)ast.Statements[0]).Expr as IExpression6;
                        }
                    }

                    if (exprFound != null && containingSignGuid != Guid.Empty)
                    {
                        IPreCompileContext ctx;
                        var ssign = APEnvironment.LanguageModelMgr.FindSignature(containingSignGuid, out ctx) as ISignature4;
                        if (ctx is IPreCompileContext9 && null != ssign)
                        {
                            // needsTypification is true because a parsed expression carries no
                            // precompile ids. GetInstances drops the last pair, so the path holds
                            // the enclosing instances.
                            entry.InstancePath = VariableVisitor.GetInstances(ssign, exprFound, ctx as IPreCompileContext9, true).ToArray();
                        }
                    }

                    (viewWindow as CrossReferenceView).ShowCrossReferences(new SearchEntry[] { entry });
                    return;
                }
			}
			else
			{
				// When nothing resolved, only an explicit request with non-blank text reaches the
				// view, which then searches by that text.
				if (!String.IsNullOrWhiteSpace(variableString) && !auto)
				{
					if (viewWindow is CallTreeView)
					{
						(viewWindow as CallTreeView).ShowCallTree(variableString);
					}
					else if (viewWindow is CrossReferenceView)
					{
						(viewWindow as CrossReferenceView).ShowCrossReferences(variableString);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Walks up the parents from applicationGuid, collecting the names of device and
		/// application objects. It stops at the root or at a missing object. The names are reversed
		/// to root-first order and joined with dots plus a trailing dot; for example, device "D"
		/// holding application "A" gives "D.A.", and finding none gives an empty string.
		/// </summary>
		public static string GetAppPath(int nProjectHandle, Guid applicationGuid)
		{
			LList<string> results = new LList<string>();
			Debug.Assert(applicationGuid != Guid.Empty);
			Guid currentObject = applicationGuid;
			do
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, currentObject)) break;

				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, currentObject);
				if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType)
					|| typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
				{
					results.Add(stub.Name);
				}
				currentObject = stub.ParentObjectGuid;
			}
			while (currentObject != Guid.Empty);
			results.Reverse();
			
			if (results.Any())
			{
				return string.Join(".", results) + ".";
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns all the applications
		/// for given device
		/// </summary>
		static public string[] GetAllApplications(string stDevice)
		{
			// Keyed by application guid, so each application appears at most once.
			Dictionary<Guid, string> deviceNames = new Dictionary<Guid, string>();

			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (handle >= 0)
				{
					System.Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
					Debug.Assert(guids != null);
					foreach (System.Guid tmpGuid in guids)
					{
						IMetaObjectStub tmpMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, tmpGuid);
						Debug.Assert(tmpMetaObject != null);
						string strName = tmpMetaObject.Name;

						// Only applications that are neither IHiddenObject nor hidden by any
						// adorner are considered.
						if (typeof(IApplicationObject).IsAssignableFrom(tmpMetaObject.ObjectType)
							&& !typeof(IHiddenObject).IsAssignableFrom(tmpMetaObject.ObjectType)
							&& !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(tmpMetaObject)))
						{
							// Climbs to the nearest visible device ancestor and stops there. The
							// application is kept only if that device's name matches stDevice
							// ignoring case; applications with no such ancestor are skipped.
							while (tmpMetaObject.ParentObjectGuid != Guid.Empty)
							{
								tmpMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, tmpMetaObject.ParentObjectGuid);
								Debug.Assert(tmpMetaObject != null);

								if (typeof(IDeviceObject).IsAssignableFrom(tmpMetaObject.ObjectType)
									&& !typeof(IHiddenObject).IsAssignableFrom(tmpMetaObject.ObjectType)
									&& !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(tmpMetaObject)))
								{
									if (0 != string.Compare(tmpMetaObject.Name, stDevice, StringComparison.OrdinalIgnoreCase))
									{
										break;
									}
									// The stored value is the application's name, taken before the
									// climb replaced tmpMetaObject.
									deviceNames[tmpGuid] = strName;
									break;
								}
							}
						}
					}
				}
			}
			return deviceNames.Values.ToArray();
		}

		/// <summary>
		/// Same climb as GetAllApplications, but it records the nearest visible device of each
		/// visible application. The dictionary is keyed by device guid, so a device holding several
		/// applications is listed once.
		/// </summary>
		internal static string[] GetAllDevices()
		{
			LDictionary<Guid, string> deviceNames = new LDictionary<Guid, string>();

			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (handle >= 0)
				{
					System.Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
					Debug.Assert(guids != null);
					foreach (System.Guid tmpGuid in guids)
					{
						IMetaObjectStub tmpMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, tmpGuid);
						Debug.Assert(tmpMetaObject != null);

						if (typeof(IApplicationObject).IsAssignableFrom(tmpMetaObject.ObjectType) 
                            && !typeof(IHiddenObject).IsAssignableFrom(tmpMetaObject.ObjectType)
                            && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(tmpMetaObject)))
						{
							IMetaObjectStub deviceStub = null;
							while (tmpMetaObject.ParentObjectGuid != Guid.Empty)
							{
								tmpMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, tmpMetaObject.ParentObjectGuid);
								Debug.Assert(tmpMetaObject != null);

								if (typeof(IDeviceObject).IsAssignableFrom(tmpMetaObject.ObjectType) 
									&& !typeof(IHiddenObject).IsAssignableFrom(tmpMetaObject.ObjectType)
									&& !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(tmpMetaObject)))
								{
									deviceStub = tmpMetaObject;
									break;
								}

							}
							if (deviceStub != null)
							{
								deviceNames[deviceStub.ObjectGuid] = deviceStub.Name;
							}
						}
					}
				}
			}
			return deviceNames.Values.ToArray();
		}
		#endregion
        #region Plausibility methods
        /// <summary>
        /// True when var's name equals both sign's name and the name of sign's first output, with
        /// an exact string compare. For example, function "Add" whose first output is "Add" and
        /// variable "Add" gives true.
        /// </summary>
        public static bool IsImplicitReturnVariable(ISignature sign, IVariable @var)
        {
            return sign != null
                && var != null
                && sign.AllOutputs != null
                && sign.AllOutputs.Any()
                && sign.AllOutputs.First().Name == var.Name
                && sign.Name == var.Name;
        }

        
        #endregion
    }
}
