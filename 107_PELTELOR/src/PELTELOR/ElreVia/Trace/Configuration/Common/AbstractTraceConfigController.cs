/*
 * Shared base for trace configuration controllers that feed variable choices to the input
 * assistant and IntelliSense, and that check whether an expression can be traced. A derived class
 * supplies IntellisenseCategories, and it can build them with CreateVarInputCategory.
 * IntelliSenseItemsCallback and LauchInputAssistant then query the environment with the stored
 * project handle and application GUID. OnInputAssistantVariable filters assistant picks by the
 * pointer flag set through AllowPointers, and IsTraceVariable validates typed names. The remaining
 * properties forward to the trace editor passed to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
	internal abstract class AbstractTraceConfigController
	{
		/// <summary>
		/// Array containing all types for the primitive trace variables
		/// </summary>
		protected static readonly TypeClass[] s_PrimitiveTypeClasses = new TypeClass[] { 
			TypeClass.BOOL,		TypeClass.BYTE,		TypeClass.WORD,		TypeClass.DWORD,	TypeClass.LWORD,
			TypeClass.REAL,		TypeClass.LREAL,
									 TypeClass.SINT,	TypeClass.USINT,
			TypeClass.INT,		TypeClass.UINT,
			TypeClass.DINT,		TypeClass.UDINT,
			TypeClass.LINT,		TypeClass.ULINT,
			TypeClass.ENUM
		};

		/// <summary>
		/// Array containing all variable types that are allowed in condition definitions
		/// </summary>
		protected static readonly TypeClass[] s_AllowedConditionTypeClasses = new TypeClass[] { 
			TypeClass.BOOL,		TypeClass.BYTE,		TypeClass.WORD,		TypeClass.DWORD,	TypeClass.LWORD,	TypeClass.POINTER, 
			TypeClass.REAL,		TypeClass.LREAL, 
			TypeClass.INT,		TypeClass.UINT,
			TypeClass.DINT,		TypeClass.UDINT,
			TypeClass.LINT,		TypeClass.ULINT,
        };

		/// <summary>
		/// Project handle and application GUID passed to the IntelliSense and input assistant calls
		/// this class makes; IsTraceVariable and its expression lookup use only the GUID.
		/// </summary>
		protected int _iProjectHandle;
		protected Guid _gdApplication;
        /// <summary>
        /// Read only by OnInputAssistantVariable and written only through the AllowPointers setter,
        /// so it is false until that setter is used.
        /// </summary>
        private bool _bAllowPointers;
		private ITraceEditor _traceEditor;
		protected abstract IInputAssistantCategory[] IntellisenseCategories { get; }

		internal AbstractTraceConfigController(int iProjectHandle, Guid gdApplication, ITraceEditor traceEditor)
		{
			_iProjectHandle = iProjectHandle;
			_gdApplication = gdApplication;
			_traceEditor = traceEditor;
		}
		
		protected IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName, TypeClass[] allowedTypeClasses, AcceptVariableEventHandler eventHandler, out bool bAllowPointers)
		{
			// True only when POINTER is in the list: s_AllowedConditionTypeClasses yields true,
			// while s_PrimitiveTypeClasses yields false because the index lookup then returns -1.
			bAllowPointers = (-1 != Fun.FindFirstEqIdx(TypeClass.POINTER, allowedTypeClasses));

			IVariablesInputAssistantCategory inputCat = APEnvironment.CreateVariablesInputAssistantCategory();
			inputCat.Name = stCategoryName;
			inputCat.SetFlag(CategoryFlags.NoSearchFolder, false);
			inputCat.CallbackVariable = eventHandler;
			inputCat.typeClasses = allowedTypeClasses;
			inputCat.SetFlag(CategoryFlags.AllowArrays, false);

			return inputCat;
		}

		protected bool AllowPointers
		{
			set { _bAllowPointers = value; }
		}

		protected bool OnInputAssistantVariable(IPreCompileContext pcc,
			ISignature signature,	// Unnamed input assistant category
			IVariable variable,	// Selected variable
			ISignature signTopLevel,	// Unnamed input assistant category
			ISignature signCurrent)	// The current part of the access path
		{
			// With pointers allowed, every variable is accepted; otherwise pointer-typed variables
			// and those flagged GLOBAL_64BITONLY are rejected.
			return _bAllowPointers || (!(variable.Type is IPointerType)
				&& !variable.GetFlag(VarFlag.GLOBAL_64BITONLY));
		}

		protected void IntelliSenseItemsCallback(string stAccessPath,
			out System.Drawing.Icon[] icons,
			out string[] texts,
			out string[] descriptions,
			out bool bIncludeKeywordsIfAppropriate)
		{
			// Keywords are never requested; only items from IntellisenseCategories are returned.
			bIncludeKeywordsIfAppropriate = false;
			IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();

			isb.Categories = IntellisenseCategories;
			IList<IInputAssistantItem> items = GetSelectable(isb.GetItems(stAccessPath, _iProjectHandle, _gdApplication));

			// The three out arrays are parallel and of equal length, with one entry per selectable
			// item; a null comment becomes an empty description, so no slot is left null.
			int n = items.Count;
			icons = new Icon[n];
			texts = new string[n];
			descriptions = new string[n];
			for (int i = 0; i != n; i++)
			{
				var item = items[i] as IInputAssistantItem2;
				icons[i] = item.Icon;
				texts[i] = item.Name;
				if (item.Comment == null)
					descriptions[i] = string.Empty;
				else
					descriptions[i] = item.Comment;
			}
		}

		protected string LauchInputAssistant(IWin32Window owner, IInputAssistantCategory[] inputAssistantCategories)
		{
			return APEnvironment.CreateInputAssistantService().Invoke(inputAssistantCategories,
				null,
				null,
				null,
				null,
				null,
				_iProjectHandle,
				_gdApplication,
				owner);
		}

		/// <summary>
		/// Keeps items that can be picked directly or that have child items; items with neither are
		/// dropped.
		/// </summary>
		private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items)
		{
			var lst = new List<IInputAssistantItem>();
			foreach (IInputAssistantItem i in items)
				if (i.Selectable || i.GetItems().Length > 0)
					lst.Add(i);
			return lst;
		}

		/// <summary>
		/// Checks run in order and stop at the first failure. Unresolved names, pointers and
		/// references fail with NotATraceVariable, and 64-bit-only globals also set
		/// bUnicodeIdentifier. Properties need the monitoring attribute with the value variable or
		/// call. t stays null on any failure, and stErrorMsg is empty on success.
		/// </summary>
		protected bool IsTraceVariable(string stVarName, out IType t, out string stErrorMsg, out bool bUnicodeIdentifier)
		{
			t = null;
			bUnicodeIdentifier = false;
			var info = APEnvironment.TraceTypeHelper.GetIECExprInfo(stVarName, _gdApplication);
			if (info == null || info.Var == null || info.Type is IPointerType || info.Type is IReferenceType)
			{
				stErrorMsg = Strings.NotATraceVariable;
				return false;
			}
			if (info.Var.GetFlag(VarFlag.GLOBAL_64BITONLY))
			{
				stErrorMsg = Strings.NotATraceVariableUnicode;
				bUnicodeIdentifier = true;
				return false;
			}
			if (info.IsProperty)
			{
				if (!info.Var.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING) ||
						(info.Var.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) != CompileAttributes.ATTRIBUTEVALUE_VARIABLE &&
						 info.Var.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) != CompileAttributes.ATTRIBUTEVALUE_CALL))
				{
					stErrorMsg = Strings.MonitoringAttributeMissing;
					return false;
				}
			}
			t = info.Type;
			stErrorMsg = string.Empty;
			return true;
		}

		/// <summary>
		/// Determines the signal type of the specified symbol from the iec name.
		/// 	PLC symbols (App.) are handled as variables,
		/// 	non PLC symbols (Gvl or Var) are handled as parameters (ELREVIA paramters)
		/// </summary>
		/// <param name="stItem">Will the symbol be traced as variable or as parameter</param>
		/// <returns>Variable or Parameter</returns>
		protected ESignal DetermineSignal(string stItem)
		{
			ESignal signal = ESignal.Variable;

			// Defaults to Variable; only names that ParamHelper reports as a parameter location
			// become Parameter.
			if (APEnvironment.ParamHelper.IsParamLoc(stItem))
				signal = ESignal.Parameter;

			return signal;
		}

		protected TraceManager TraceManager
		{
			get { return _traceEditor.Manager; }
		}
		
		/// <summary>
		/// Tells whether TraceManager will return a manager, since TraceManager itself may return
		/// null.
		/// </summary>
		protected bool IsTraceManagerUsed
		{
			get { return (_traceEditor.Manager != null); }
		}
		
		protected bool IsDeviceTrace
		{
			get { return _traceEditor.IsDeviceTrace(); }
		}
		
		protected IMetaObject MetaObject
		{
			get { return _traceEditor.MetaObject; }
		}
	}
}
