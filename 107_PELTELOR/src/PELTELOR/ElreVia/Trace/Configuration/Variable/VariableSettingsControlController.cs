/*
 * Connects a trace-variable settings view to one trace variable. View edits arrive through
 * IVariableSettingsControlViewListener and are written into the variable of the current
 * VariableNode. Values, errors, enabled states and focus go back to the view through the model
 * listener. The constructor offers the line and point type choices and builds the input-assistant
 * categories, adding the parameter category only when the trace manager is used. Initialize must
 * run before any edit handler, because the handlers dereference the variable it assigns. While it
 * runs, ConfigChanged is suppressed. The signal kind decides whether names are resolved and
 * validated as parameters or as variables.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Trace.Configuration.Common;

namespace PELTELOR.ElreVia.Trace.Configuration.Variable
{
	internal sealed class VariableSettingsControlController : AbstractTraceConfigController, 
		IVariableSettingsControlViewListener
	{
		private IVariableSettingsControlModelListener _variableSettingsControlModelListener;
		/// <summary>
		/// After Initialize this is the very object returned by _variableNode.Variable, so edits go
		/// straight into the node's variable.
		/// </summary>
		private ITraceVariable _traceVariableWorkingCopy;
		private TableModel.VariableNode/*!*/ _variableNode;
		/// <summary>
		/// Slot 0 holds the variable category. Slot 1 exists only when the trace manager is used
		/// and holds the parameter category passed to the constructor.
		/// </summary>
		private IInputAssistantCategory[]/*!*/ _inputAssistantCategories;
		private IInputAssistantCategory[]/*!*/ _intellisenseCategoriesVariable; //intellisense only for input assistant categories	
		private IInputAssistantCategory[]/*!*/ _intellisenseCategoriesParameters; //intellisense only for input assistant categories
		/// <summary>
		/// Set by CreateVarInputCategory and applied to AllowPointers each time the variable input
		/// assistant is opened.
		/// </summary>
		private bool _bAllowPointerForVariable;
		/// <summary>
		/// Current signal kind. It selects name resolution, validation and the intellisense
		/// categories.
		/// </summary>
		private ESignal _eSignal;
		private ITraceRecord6 _packet;
		private ITraceEditor/*!*/ _traceEditor;
		
		/// <summary>
		/// True only while Initialize runs, so that loading the view does not raise ConfigChanged.
		/// </summary>
		private bool _bOmitNotificationDuringInitialize;

		#region Life cycle

		internal VariableSettingsControlController(IVariableSettingsControlModelListener/*!*/ variableSettingsControlModelListener, 
			int/*!*/ iProjectHandle, Guid/*!*/ gdApplication,
			ITraceRecord6/*!*/ packet, ITraceEditor/*!*/ traceEditor, IInputAssistantCategory/*!*/ paramInputCategory)
                      : base(iProjectHandle, gdApplication, traceEditor)
		{
			this._variableSettingsControlModelListener = variableSettingsControlModelListener;
			this._packet = packet;
			this._traceEditor = traceEditor;

			ELineType[] aLineTypes = new ELineType[] { ELineType.Line, ELineType.Step, ELineType.None }; 
			_variableSettingsControlModelListener.ShowLineTypes(aLineTypes);

			EPointType[] aPointTypes = new EPointType[] { EPointType.Dot, EPointType.Cross, EPointType.None}; 
			_variableSettingsControlModelListener.ShowPointTypes(aPointTypes);

			bool bIsTraceManagerUsed = IsTraceManagerUsed;
			// Two categories with the trace manager (variables and parameters), otherwise one.
			int iInputCategoryCount = bIsTraceManagerUsed ? 2 : 1;
			_inputAssistantCategories = new IInputAssistantCategory[iInputCategoryCount];
			_inputAssistantCategories[0] = CreateVarInputCategory(
					Strings.TraceVariablesCategory,
					AbstractTraceConfigController.s_PrimitiveTypeClasses,
					new AcceptVariableEventHandler(OnInputAssistantVariable),
					out _bAllowPointerForVariable);

		    if (bIsTraceManagerUsed)
		    {
                _inputAssistantCategories[1] = paramInputCategory;
		    }
			_intellisenseCategoriesVariable = new IInputAssistantCategory[1];
			_intellisenseCategoriesVariable[0] = _inputAssistantCategories[0];

		    if (bIsTraceManagerUsed)
		    {
                // Without the trace manager this array is never created.
                _intellisenseCategoriesParameters = new IInputAssistantCategory[1];
			    _intellisenseCategoriesParameters[0] = _inputAssistantCategories[1];
		    }
			_variableSettingsControlModelListener.SetVisible(EditorPosition.ParameterSelection, bIsTraceManagerUsed);
		}

		#endregion

		#region Validation

		private void ValidateVariable(string stVariable)
		{
			string stError = string.Empty;

			// The ASCII check comes first, so non-ASCII text reports that error whatever the
			// signal kind.
			if (!Utils.IsASCII(stVariable))
			{
				stError = Strings.Err_NonASCIICharacters;
			}
			else if (ESignal.Parameter == _eSignal)
			{
				if (APEnvironment.ParamHelper.ParameterExists(stVariable))
				{
					stError = string.Empty;
				}
				else
				{
					stError = Strings.UnknownTraceParameter;
				}
			}
			else
			{
				IType varType;
			    bool bVariableExists;
                // The error text shown comes from IsTraceVariable's stError output. An empty text
                // clears the error.
                this.IsTraceVariable(stVariable, out varType, out stError, out bVariableExists);
			}
			_variableSettingsControlModelListener.ShowError(EditorPosition.Variable, stError);
		}

        #endregion

        public void SignalChanged(ESignal eSignal)
		{
			_eSignal = eSignal;

			// Switching signal kind clears the name in the view and in the variable. It goes
			// through VariableChanged so that notification and validation run as for any edit.
			_variableSettingsControlModelListener.ShowVariable(string.Empty);
			VariableChanged(string.Empty); //avoid duplicate code
		}

		public void VariableChanged(string stVariable)
		{
			bool bIsParameterExpression = false;

			if (!string.IsNullOrEmpty(stVariable))
			{
				if (ESignal.Parameter == _eSignal)
				{
					// For parameters, a display path is replaced by its parameter location when
					// one is found. Otherwise the typed text is kept.
					string paramLoc = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
					if (!string.IsNullOrEmpty(paramLoc))
					{
					    stVariable = paramLoc;
					}
				}
				bIsParameterExpression = APEnvironment.ParamHelper.IsParamLoc(stVariable);
			}
			// The variable stores the location form. The view is shown the visible name when the
			// text is a parameter location.
			_traceVariableWorkingCopy.stVariableName = stVariable;
			if (bIsParameterExpression)
			{
				stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
			}
			_variableSettingsControlModelListener.ShowVariable(stVariable);
			// The change is reported before validation, so even an invalid name raises
			// ConfigChanged outside Initialize.
			NotifyVariableChange();
			ValidateVariable(stVariable);
		}

		public void LauchInputAssistant(IWin32Window owner, EditorPosition eForWhichVariable)
		{
			string stVariable = null;

			switch (eForWhichVariable)
			{
				case EditorPosition.LauchInputAssistantVariable:
                    {
						// Pointer acceptance follows what the variable category allowed when it
						// was created.
						AllowPointers = _bAllowPointerForVariable;
						stVariable = LauchInputAssistant(owner, _inputAssistantCategories);
						if (!string.IsNullOrEmpty(stVariable))
						{
							// The signal kind is derived from the chosen text, so picking an entry
							// can switch the signal shown in the view.
							_eSignal = DetermineSignal(stVariable);
							_variableSettingsControlModelListener.ShowSignal(_eSignal);
							VariableChanged(stVariable);
						}
						break;
					}
				default:
									{
						System.Diagnostics.Debug.Assert(
							false,
							"LauchInputAssistant: Unsupported EditorPosition value passed");
						break;
					}
			}
		}

		public void GraphColorChanged(Color color)
		{
			_traceVariableWorkingCopy.nGraphColor = color.ToArgb();
			NotifyVariableChange();
		}

		public void LineTypeChanged(ELineType eLineType)
		{
			// The new line type is combined with the point type already stored. For example, Step
			// with Cross gives 11 in ConvertToGraphType.
			EPointType ePointType = Utils.ConvertToPointType(_traceVariableWorkingCopy.nGraphType);
			int iGraphType = ConvertToGraphType(eLineType, ePointType);

			_traceVariableWorkingCopy.nGraphType = iGraphType;
		    // The view is refreshed from the combined code. When the fallback to 1 applies, what
		    // it shows can differ from the user's selection.
		    ShowGraphType(iGraphType);
		}

		public void PointTypeChanged(EPointType ePointType)
		{
			ELineType eLineType = Utils.ConvertToLineType(_traceVariableWorkingCopy.nGraphType);
			int iGraphType = ConvertToGraphType(eLineType, ePointType);

			_traceVariableWorkingCopy.nGraphType = iGraphType;
		    ShowGraphType(iGraphType);
		}

		public void ActivateMinWarningOptionChanged(bool bActiveWarning)
		{
			_traceVariableWorkingCopy.bActivateMinWarning = bActiveWarning;
			_variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActiveWarning);
			_variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActiveWarning);

			// The limit value is not needed. The call only re-checks the stored limits after the
			// toggle and updates the error display.
			float f; //output paramter
		    this.CheckLimits(EditorPosition.Undefined, string.Empty, out f, EditorPosition.MinWarningArea);
		}

		public void LowerLimitChanged(string stValue)
		{
			float f;
			// The limit is stored only when it parses and does not conflict. Otherwise the
			// previous value stays in the variable.
			if (CheckLimits(EditorPosition.MinWarningArea, stValue, out f, EditorPosition.MinWarningArea))
			{
				_traceVariableWorkingCopy.fMinWarningArea = f;
			}
		}

		public void MinWarningColorChanged(Color color)
		{
			_traceVariableWorkingCopy.nMinColor = color.ToArgb();
		}

		public void ActivateMaxWarningOptionChanged(bool bActiveWarning)
		{
			_traceVariableWorkingCopy.bActivateMaxWarning = bActiveWarning;
			_variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActiveWarning);
			_variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActiveWarning);

			float f; //output paramter
            this.CheckLimits(EditorPosition.Undefined, string.Empty, out f, EditorPosition.MaxWarningArea);
		}

		public void UpperLimitChanged(string stValue)
		{
			float f;
			if (CheckLimits(EditorPosition.MaxWarningArea, stValue, out f, EditorPosition.MaxWarningArea))
			{
				_traceVariableWorkingCopy.fMaxWarningArea = f;
			}
		}

		public void MaxWarningColorChanged(Color color)
		{
			_traceVariableWorkingCopy.nMaxColor = color.ToArgb();
		}

		public event VariableChangedEventHandler ConfigChanged;

		private void NotifyVariableChange()
		{
			if (!_bOmitNotificationDuringInitialize)
		    {
                ITraceVariable traceVariable = _variableNode.Variable;
                if (null != ConfigChanged)
                {
                    // The event carries _variableNode.Variable, which is the same object as the
                    // working copy edited here.
                    ConfigChanged(this, new VariableChangedEventArgs(traceVariable));
                }
		    }
		}

		private void ShowGraphType(int iGraphType)
		{
			ELineType eLineType = Utils.ConvertToLineType(iGraphType);
			_variableSettingsControlModelListener.ShowLineType(eLineType);
		    _variableSettingsControlModelListener.ShowPointType(Utils.ConvertToPointType(iGraphType));
	    }

		/// <summary>
		/// Returns false and sets fVal to 0 on a malformed value or when min exceeds max. Only the
		/// position named as providing is parsed from stValue; Undefined re-checks the stored
		/// values. An inactive bound becomes Double.MinValue or Double.MaxValue so it cannot
		/// conflict. For example, min active at 10 and max inactive, new min "20": 20 ≤ MaxValue
		/// gives true with fVal 20. With max active at 15, 20 &gt; 15 gives LowerLimitGTUpperLimit.
		/// </summary>
		internal bool CheckLimits(EditorPosition eEditorPositionProvidingValue, string stValue, out float fVal, EditorPosition eEditorPositionForErrorMessage)
		{
			bool bCheckResult = true;
			fVal = 0.0f;

		    bool bMalformedMinWarningLimit = false;
		    bool bMalformedMaxWarningLimit = false;
            
			// to avoid error fMinWarningArea > fMaxWarningArea, 
			// if no min warning area checking is desired, or no max warning area checking, use
			// dummy values in fitting area so that fMinWarningArea <= fMaxWarningArea constraint is fullfilled
		    double fMinWarningArea = Double.MinValue;
			if (_traceVariableWorkingCopy.bActivateMinWarning)
			{
		        fMinWarningArea = _traceVariableWorkingCopy.fMinWarningArea;
			}

		    double fMaxWarningArea = Double.MaxValue;
			if (_traceVariableWorkingCopy.bActivateMaxWarning)
			{
		        fMaxWarningArea = _traceVariableWorkingCopy.fMaxWarningArea;
			}

			switch (eEditorPositionProvidingValue)
			{
				case EditorPosition.MinWarningArea :
					{
				        // The parsed text replaces the min bound whether or not the min warning is
				        // active.
				        fMinWarningArea = ConfH.ConvertFromIEC(stValue, out bMalformedMinWarningLimit);
                        fVal = (float)fMinWarningArea;
						break;
					}
				case EditorPosition.MaxWarningArea :
					{
				        fMaxWarningArea = ConfH.ConvertFromIEC(stValue, out bMalformedMaxWarningLimit);
                        fVal = (float)fMaxWarningArea;
						break;
					}
				 case EditorPosition.Undefined :
					{
						break;
					}
			}

			// Both limit errors are cleared first, so an error left on the other box disappears
			// once the conflict is resolved.
			_variableSettingsControlModelListener.ShowError(EditorPosition.MinWarningArea, string.Empty);
			_variableSettingsControlModelListener.ShowError(EditorPosition.MaxWarningArea, string.Empty);

			if (bMalformedMinWarningLimit | bMalformedMaxWarningLimit)
			{
				_variableSettingsControlModelListener.ShowError(eEditorPositionForErrorMessage, Strings.NumericValueExpected);
				fVal = 0.0f;
				bCheckResult = false;
			}
			else if (fMinWarningArea > fMaxWarningArea) 
			{
				_variableSettingsControlModelListener.ShowError(eEditorPositionForErrorMessage, Strings.LowerLimitGTUpperLimit);
				fVal = 0.0f;
				bCheckResult = false;
			}

			return bCheckResult;
		}

		/// <summary>
		/// Loads the node's variable into the view. The suppression flag is reset in finally, so an
		/// exception cannot leave notifications switched off.
		/// </summary>
		internal void Initialize(TableModel.VariableNode/*!*/ variableNode, bool bVariableAdded)
		{
            try
            {
                _bOmitNotificationDuringInitialize = true;
                this._variableNode = variableNode;
                this._traceVariableWorkingCopy = variableNode.Variable;

                _variableSettingsControlModelListener.InitializeVariableSelection(
                    _inputAssistantCategories,
                    new IntelliSenseItemsCallback(IntelliSenseItemsCallback));

                _eSignal = DetermineSignal(_traceVariableWorkingCopy.stVariableName);
                _variableSettingsControlModelListener.ShowSignal(_eSignal);
                _variableSettingsControlModelListener.ShowVariable(_traceVariableWorkingCopy.stVariableName);
                // Runs name resolution and validation on the stored name. Its ConfigChanged is
                // suppressed by the flag.
                this.VariableChanged(_traceVariableWorkingCopy.stVariableName);

                int iGraphColor = _traceVariableWorkingCopy.nGraphColor;
                int iMinColor = _traceVariableWorkingCopy.nMinColor;
                int iMaxColor = _traceVariableWorkingCopy.nMaxColor;

                _variableSettingsControlModelListener.ShowGraphColor(Color.FromArgb(iGraphColor));

                ShowGraphType(_traceVariableWorkingCopy.nGraphType);

                bool bActivateMinWarning = _traceVariableWorkingCopy.bActivateMinWarning;
                _variableSettingsControlModelListener.ShowActivateMinWarningOption(bActivateMinWarning);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinWarningArea, bActivateMinWarning);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.MinColor, bActivateMinWarning);
                _variableSettingsControlModelListener.ShowLowerLimit(
                    APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceVariableWorkingCopy.fMinWarningArea, TypeClass.LReal));
                _variableSettingsControlModelListener.ShowMinWarningColor(Color.FromArgb(iMinColor));

                bool bActivateMaxWarning = _traceVariableWorkingCopy.bActivateMaxWarning;
                _variableSettingsControlModelListener.ShowActivateMaxWarningOption(bActivateMaxWarning);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxWarningArea, bActivateMaxWarning);
                _variableSettingsControlModelListener.SetEnabled(EditorPosition.MaxColor, bActivateMaxWarning);
                _variableSettingsControlModelListener.ShowUpperLimit(
                    APEnvironment.TraceConfigurationUtilities.ConvertToIEC(_traceVariableWorkingCopy.fMaxWarningArea, TypeClass.LReal));
                _variableSettingsControlModelListener.ShowMaxWarningColor(Color.FromArgb(iMaxColor));

                if (bVariableAdded)
                {
                    // Focus on the variable box is requested through InvokeInPrimaryThread, and
                    // only for a newly added variable.
                    APEnvironment.Engine.InvokeInPrimaryThread(
                        new SetFocusDelegate(this.SetFocus), new object[] { EditorPosition.Variable }, true);
                }

                float f;
                // Checks the stored limits once, reporting any conflict on the min box.
                this.CheckLimits(EditorPosition.Undefined, string.Empty, out f, EditorPosition.MinWarningArea);

			    // For a device trace, the variable box and its input assistant are disabled.
			    if (_traceEditor.IsDeviceTrace())
			    {
			        _variableSettingsControlModelListener.SetEnabled(EditorPosition.Variable, false);
                    _variableSettingsControlModelListener.SetEnabled(EditorPosition.LauchInputAssistantVariable, false);
			    }
            }
            finally
            { 
                _bOmitNotificationDuringInitialize = false;
            }
        }

		private delegate void SetFocusDelegate(EditorPosition eEditorPosition);

		private void SetFocus(EditorPosition eEditorPosition)
		{
			_variableSettingsControlModelListener.SetFocus(eEditorPosition);
		}

		/// <summary>
		/// Copies every listed setting, including guid. Enabled is copied only when both source and
		/// target implement ITraceVariable4.
		/// </summary>
		static internal void CopyTo(ITraceVariable/*!*/ source, ITraceVariable/*!*/ target)
		{
			target.bActivateMaxWarning = source.bActivateMaxWarning;
			target.bActivateMinWarning = source.bActivateMinWarning;
			target.nGraphColor = source.nGraphColor;
			target.nGraphType = source.nGraphType;
			target.nMaxColor = source.nMaxColor;
			target.fMaxWarningArea = source.fMaxWarningArea;
			target.nMinColor = source.nMinColor;
			target.fMinWarningArea = source.fMinWarningArea;
			target.stVariableName = source.stVariableName;
			target.stGraphName = source.stGraphName;

		    target.guid = source.guid;

            ITraceVariable4 targetAsTraceVariable4 = target as ITraceVariable4;
            ITraceVariable4 sourceAsTraceVariable4 = source as ITraceVariable4;
            if ((null != sourceAsTraceVariable4)&&(null != targetAsTraceVariable4))
            {
                targetAsTraceVariable4.Enabled = sourceAsTraceVariable4.Enabled;
            }
		}

		/// <summary>
		/// Maps each line and point pair to a graph type code; for example, Line with Dot gives 1.
		/// A pair not matched by the switches gives 0.
		/// </summary>
		static private int ConvertToGraphType(ELineType eLineType, EPointType ePointType)
		{
			int iGraphType = 0;
			switch(eLineType)
			{
				case ELineType.None :
				{
					switch(ePointType)
					{
						case EPointType.None : 
							iGraphType = 0;
							break;
						case EPointType.Dot :
							iGraphType = 5;
							break;
						case EPointType.Cross :
							iGraphType = 2;
							break;
					}
					break;
				}
				case ELineType.Line : 
				{
					switch(ePointType)
					{
						case EPointType.None : 
							iGraphType = 8;
							break;
						case EPointType.Dot :
							iGraphType = 1;
							break;
						case EPointType.Cross :
							iGraphType = 10;
							break;
					}
					break;
				}
				case ELineType.Step :
				{
					switch(ePointType)
					{
						case EPointType.None : 
							iGraphType = 9;
							break;
						case EPointType.Dot :
							iGraphType = 4;
							break;
						case EPointType.Cross :
							iGraphType = 11;
							break;
					}
					break;
				}
			}

			// A zero result is replaced by 1, so this method never returns 0. For example, None
			// with None gives 0 from the switch and then 1.
			if (iGraphType == 0)
			{
				iGraphType = 1;
			}
			return iGraphType;
		}

		protected override IInputAssistantCategory[] IntellisenseCategories
		{
			get 
			{ 
				// Parameter signals offer only the parameter category. Every other signal offers
				// only the variable category.
				if (ESignal.Parameter == _eSignal)
				{
					return _intellisenseCategoriesParameters; 
				}
				else
				{
					return _intellisenseCategoriesVariable; 
				}
			}
		}

		internal void Select(InputPosition inputPosition, short sOffset, int nLength)
		{
			this._variableSettingsControlModelListener.Select(inputPosition, sOffset, nLength);
		}
	}
}
