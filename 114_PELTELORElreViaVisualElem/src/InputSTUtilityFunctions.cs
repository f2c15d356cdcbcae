using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualElem
{
	/// ------------------------------------------------------------------------------------
	internal abstract class InputSTUtilityFunctions // uses by InputST & Valueedit
	{
		private static readonly string PASSWORD_CHAR = "*";
		private static readonly string MINUS_CHAR = "-";
		private static bool _XExp = false;

		#region Methods: public and internal
		/// <summary>
		/// Matches on the call's text form, so the argument names must be spelled exactly as
		/// listed; the same function called with other variable names is not recognised.
		/// </summary>
		public static bool IsInputSTFunction(ICallExpression callExpression)
		{
			// easy check
			string stCallee = callExpression.ToString();
			// Most entries are prefix matches so trailing arguments may follow; the CheckedBack
			// and ProcessClear entries use Equals and only match that exact argument list.
			bool bUsualFunction = (stCallee.StartsWith("VisuDlg_ProcessChar(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd") ||
				stCallee.StartsWith("VisuDlg_ProcessCharWithInit(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessCharW(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd") ||
				stCallee.StartsWith("VisuDlg_ProcessCharW_WithInit(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessBack(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessBackW(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessExp(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessExpFloatFormatSwitch(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				stCallee.StartsWith("VisuDlg_ProcessChangeSign(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd") ||
				stCallee.StartsWith("VisuDlg_ProcessChangeSignExtended(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit") ||
				
				stCallee.Equals("VisuDlg_CheckedBack(stOutputValue, stVariableValue, bInit)") ||
				stCallee.Equals("VisuDlg_ProcessClear(stOutputValue, stVariableValue, flags, iCaretPosition, iSelectionStart, iSelectionEnd)") ||
				stCallee.StartsWith("VisuDlg_CheckedBackW(wstOutputValue, wstVariableValue, bInit)") ||
				stCallee.StartsWith("VisuDlg_CheckedAppend(stOutputValue, stVariableValue, bInit") ||
				stCallee.StartsWith("VisuDlg_CheckedAppendW(wstOutputValue, wstVariableValue, bInit") ||
				stCallee.StartsWith("VisuDlg_CheckedChangeSign(stOutputValue, stVariableValue, bInit") ||
				stCallee.StartsWith("VisuDlg_CheckedChangeSignExtended(stOutputValue, stVariableValue, bInit") ||
				stCallee.StartsWith("VisuDlg_CheckedExpFloatFormatSwitch(stOutputValue, stVariableValue") ||
				stCallee.StartsWith("VisuDlg_CheckedAppendExp(stOutputValue, stVariableValue, bInit") ||
				stCallee.StartsWith("VisuDlg_CheckedClear(stOutputValue, stVariableValue") ||
				stCallee.StartsWith("VisuDlg_CheckedChangeNumberFormat(stOutputValue, stVariableValue") ||
				stCallee.StartsWith("VisuDlg_ProcessChangeNumberFormat(stOutputValue, stVariableValue") ||
				stCallee.StartsWith("VisuDlgUtil_CloseNumpadExtended(stOutputValue, stVariableValue") ||
				stCallee.StartsWith("VisuDlgUtil_CloseNumpadExtended2(stOutputValue, stVariableValue"));

			// SetbInitFormatValue is accepted on its own prefix, apart from the other dialog
			// helpers.
			return bUsualFunction || stCallee.StartsWith("VisuDlgUtil_SetbInitFormatValue(bInitFormatValue");
		}



		/// <summary>
		/// Returns false if any of the nCount slots from iStartIndex has no online reference;
		/// iStartIndex is not changed, and the array must hold at least iStartIndex + nCount
		/// entries or indexing throws.
		/// </summary>
		public static bool CheckParameters(IInputVariable[] variables, int nCount, ref int iStartIndex)
		{
			bool bRet = true;
			// Every slot is checked even after a missing one is found, so the result only depends
			// on the whole range.
			for (int i = 0; i < nCount; i++)
			{
				if (variables[iStartIndex + i].OnlineVarRef == null)
					bRet = false;
			}
			return bRet;
		}

		/// <summary>
		/// Liefert true, wenn alle Variablen vorhanden sind.
		/// </summary>
		public static bool CheckFunctionCall(ICallExpression callExpression, IInputVariable[] variables, ref int iPos)
		{
			bool bRet = false;
			if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChar") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessCharW"))
			{
				if (CheckParameters(variables, 7, ref iPos))
				{
					bRet = true;
				}
				// Advance past all seven slots even on failure to keep later calls aligned.
				iPos = iPos + 7;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessClear"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					bRet = true;
				}
				iPos = iPos + 6;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessCharWithInit") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessCharW_WithInit") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeSignExtended"))
			{
				if (CheckParameters(variables, 8, ref iPos))
				{
					bRet = true;
				}
				
				iPos = iPos + 8;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessExpFloatFormatSwitch") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessExp"))
			{
				if(CheckParameters(variables,7,ref iPos))
				{
					bRet = true;
				}
				iPos = iPos + 7;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessBack") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessBackW"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					bRet = true;
				}
				iPos = iPos + 6;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeSign"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					bRet = true;
				}
				iPos = iPos + 6;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeNumberFormat"))
			{
				if (CheckParameters(variables, 10, ref iPos))
				{
					bRet = true;
				}
				iPos = iPos + 10;
			}

			#region Extended Functions
			// ab hier umgebaut, um soviele parameter wie angegeben zu liefern
			//
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedAppend") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedAppendW") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedChangeSignExtended"))
			{
				if (CheckParameters(variables, 5, ref iPos))
					bRet = true;
				iPos = iPos + 5;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedBack") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedBackW") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedExpFloatFormatSwitch") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedClear"))
			{
				if (CheckParameters(variables, 3, ref iPos))
					bRet = true;
				iPos = iPos + 3;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedChangeSign") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedAppendExp"))
			{
				if (CheckParameters(variables, 4, ref iPos))
					bRet = true;
				iPos = iPos + 4;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlgUtil_SetbInitFormatValue"))
			{
				if (CheckParameters(variables, 2, ref iPos))
					bRet = true;
				iPos = iPos + 2;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_CheckedChangeNumberFormat") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlgUtil_CloseNumpadExtended"))
			{
				if (CheckParameters(variables, 7, ref iPos))
					bRet = true;
				iPos = iPos + 7;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlgUtil_CloseNumpadExtended2"))
			{
				if (CheckParameters(variables, 10, ref iPos))
				{
					bRet = true;
				}

				iPos = iPos + 10;
			}

			#endregion


			return bRet;
		}

		/// <summary>
		/// Reads the online values for one dialog call into locals, runs the matching keypad
		/// routine, then writes the results back; iParameters of zero skips the reads and the
		/// routine runs on empty strings and zero caret values.
		/// </summary>
		private static void DoFunctionCall(IIntegratedVisuInputActionExecuteArguments arguments, string stFunctionCall, IInputVariable[] variables, int iPos, int iParameters)
		{
			IOnlineVarRef o_o_outputVar = null;
			IOnlineVarRef o_o_varVar = null;
			IOnlineVarRef o_o_bInit = null;
			IOnlineVarRef o_o_Mode = null;
			IOnlineVarRef o_o_bInitFormatValue = null;
			IOnlineVarRef o_o_MinVar = null;
			IOnlineVarRef o_o_MaxVar = null;
			IOnlineVarRef o_o_cp = null;
			IOnlineVarRef o_o_selStart = null;
			IOnlineVarRef o_o_selEnd = null;

			// Defaults used when the call has no such parameter: no init, no password masking,
			// decimal mode, caret and selection at zero.
			bool bInit = false;
			// could be the password, or to consume string, between quotes
			string stTmpToConsume = string.Empty;
			// output value
			string stOutputValue = string.Empty;
			// variable value
			string stVariableValue = string.Empty;
			string stMin = string.Empty;
			string stMax = string.Empty;
			bool bFormatValue = false;
			bool bHexClicked = false;
			// 0 means decimal and 1 means hexadecimal throughout this file.
			int iIFormatValue = 0; // low = NUMFORMAT_DEZ ; high = NUMFORMAT_HEX
			bool bInitFormatValue = false;
			short iCaretPosition = 0;
			short iSelectionStart = 0;
			short iSelectionEnd = 0;
			// have to insert in variables
			if (iParameters > 0)
			{
				bool bProcessChar = stFunctionCall.Equals("VisuDlg_ProcessChar") || stFunctionCall.Equals("VisuDlg_ProcessCharW");
				bool bProcessBack = stFunctionCall.Equals("VisuDlg_ProcessBack") || stFunctionCall.Equals("VisuDlg_ProcessBackW");
				bool bProcessExp = stFunctionCall.Equals("VisuDlg_ProcessExp") || stFunctionCall.Equals("VisuDlg_ProcessExpFloatFormatSwitch");
				bool bProcessWithInit = stFunctionCall.Equals("VisuDlg_ProcessCharWithInit") || stFunctionCall.Equals("VisuDlg_ProcessCharW_WithInit") || stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended");
				bool bProcessChangeSign = stFunctionCall.Equals("VisuDlg_ProcessChangeSign");
				// Every call reads its values from iPos onwards, so it works when several calls
				// share one variable array.
				if (bProcessChar | bProcessBack)
				{
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					o_o_cp = variables[iPos + 2].OnlineVarRef;
					o_o_selStart = variables[iPos + 3].OnlineVarRef;
					o_o_selEnd = variables[iPos + 4].OnlineVarRef;
					if (bProcessChar)
					{
						// Only bit 0 of the mode word is used here; when set, the display is
						// masked with one PASSWORD_CHAR per character.
						short iModeVal = Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value);
						bFormatValue = ((iModeVal & 1) == 1);
						stTmpToConsume = (string)variables[iPos + 6].OnlineVarRef.Value;
					}
					else
					{
						// ProcessBack has an init flag in slot 5 where ProcessChar has its mode
						// word.
						o_o_bInit = variables[iPos + 5].OnlineVarRef;
						bInit = (bool)o_o_bInit.Value;
					}
					// Convert.ToString is used so non-string online values are accepted as their
					// text form.
					stOutputValue = Convert.ToString(o_o_outputVar.Value);
					stVariableValue = Convert.ToString(o_o_varVar.Value);
					iCaretPosition = Convert.ToInt16(o_o_cp.Value);
					iSelectionStart = Convert.ToInt16(o_o_selStart.Value);
					iSelectionEnd = Convert.ToInt16(o_o_selEnd.Value);
				}
				else if (bProcessExp | bProcessWithInit | bProcessChangeSign)
				{
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					o_o_cp = variables[iPos + 2].OnlineVarRef;
					o_o_selStart = variables[iPos + 3].OnlineVarRef;
					o_o_selEnd = variables[iPos + 4].OnlineVarRef;
					// ProcessChangeSign has no init flag; its slot 5 is the mode word and no
					// format value is read, so it always runs in decimal mode.
					if (bProcessChangeSign)
					{
						short iModeVal = Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value);
						bFormatValue = ((iModeVal & 1) == 1);
					}
					else
					{
						o_o_bInit = variables[iPos + 5].OnlineVarRef;
						bInit = (bool)o_o_bInit.Value;
						// Umbau: Wert aus dem Parameter lesen, statt fix auf FALSE zu setzen.
						short iModeVal = Convert.ToInt16(variables[iPos + 6].OnlineVarRef.Value);
						bFormatValue = ((iModeVal & 1) == 1);
						// The eighth slot differs by function: a format value for
						// ProcessChangeSignExtended, the text to insert for the WithInit variants.
						if (bProcessWithInit)
						{
							if (stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended"))
							{
								o_o_Mode = variables[iPos + 7].OnlineVarRef;
								iIFormatValue = Convert.ToInt32(o_o_Mode.Value);
							}
							else
							{
								// ForInput==true => is the password
								stTmpToConsume = (string)variables[iPos + 7].OnlineVarRef.Value;
							}
						}
					}
					stOutputValue = Convert.ToString(o_o_outputVar.Value);
					stVariableValue = Convert.ToString(o_o_varVar.Value);
					iCaretPosition = Convert.ToInt16(o_o_cp.Value);
					iSelectionStart = Convert.ToInt16(o_o_selStart.Value);
					iSelectionEnd = Convert.ToInt16(o_o_selEnd.Value);
				}
				else if (stFunctionCall.Equals("VisuDlgUtil_SetbInitFormatValue"))
				{
					o_o_bInitFormatValue = variables[iPos].OnlineVarRef;
					// Compares the text form of the value, so only the exact lowercase "true" sets
					// the flag.
					bInitFormatValue = variables[iPos].OnlineVarRef.Value.ToString().Equals("true");
					// Here bFormatValue carries the new flag value, true only when the second
					// argument reads "1".
					bFormatValue = variables[iPos + 1].OnlineVarRef.Value.ToString().Equals("1");//NUMFORMAT_HEX
				}
				//------------------------------------------------------------------------------
				#region Extended Functions
				else if (stFunctionCall.Equals("VisuDlg_ProcessClear"))
				{
					// The extended functions read from iPos onwards, so they work when several
					// calls share one variable array.
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					// 3. param is iFormatValue, not used for values, can be NULL as options
					o_o_cp = variables[iPos + 3].OnlineVarRef;
					o_o_selStart = variables[iPos + 4].OnlineVarRef;
					o_o_selEnd = variables[iPos + 5].OnlineVarRef;
					stOutputValue = (string)o_o_outputVar.Value;
					stVariableValue = (string)o_o_varVar.Value;
					iCaretPosition = Convert.ToInt16(o_o_cp.Value);
					iSelectionStart = Convert.ToInt16(o_o_selStart.Value);
					iSelectionEnd = Convert.ToInt16(o_o_selEnd.Value);
				}
				else if (stFunctionCall.Equals("VisuDlg_ProcessChangeNumberFormat"))
				{
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					o_o_MinVar = variables[iPos + 2].OnlineVarRef;
					o_o_MaxVar = variables[iPos + 3].OnlineVarRef;
					o_o_Mode = variables[iPos + 4].OnlineVarRef;
					o_o_cp = variables[iPos + 5].OnlineVarRef;
					o_o_selStart = variables[iPos + 6].OnlineVarRef;
					o_o_selEnd = variables[iPos + 7].OnlineVarRef;
					// The hard casts require these online values to be strings; other types throw
					// InvalidCastException.
					stMin = (string)o_o_MinVar.Value;
					stMax = (string)o_o_MaxVar.Value;
					stOutputValue = (string)o_o_outputVar.Value;
					stVariableValue = (string)o_o_varVar.Value;
					iIFormatValue = Convert.ToInt32(o_o_Mode.Value);    // NUMFORMAT_DEZ/NUMFORMAT_HEX
					iCaretPosition = Convert.ToInt16(o_o_cp.Value);
					iSelectionStart = Convert.ToInt16(o_o_selStart.Value);
					iSelectionEnd = Convert.ToInt16(o_o_selEnd.Value);
					// check if 'password'
					short iModeVal = Convert.ToInt16(variables[iPos + 8].OnlineVarRef.Value);
					if ((iModeVal & 1) == 1)
					{
						// is the password, must be transfered in stOutputValue, display
						bFormatValue = true;
					}
					// sets bInitFormatValue to true / 1
					bHexClicked = variables[iPos + 9].OnlineVarRef.Value.ToString().Equals("1"); //NUMFORMAT_HEX
				}
				else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended2"))
				{
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					o_o_MinVar = variables[iPos + 2].OnlineVarRef;
					o_o_MaxVar = variables[iPos + 3].OnlineVarRef;
					o_o_Mode = variables[iPos + 4].OnlineVarRef;
					o_o_bInitFormatValue = variables[iPos + 5].OnlineVarRef;
					o_o_cp = variables[iPos + 6].OnlineVarRef;
					o_o_selStart = variables[iPos + 7].OnlineVarRef;
					o_o_selEnd = variables[iPos + 8].OnlineVarRef;
					stMin = (string)o_o_MinVar.Value;
					stMax = (string)o_o_MaxVar.Value;
					stOutputValue = (string)o_o_outputVar.Value;
					stVariableValue = (string)o_o_varVar.Value;
					iIFormatValue = Convert.ToInt32(o_o_Mode.Value);    // NUMFORMAT_DEZ/NUMFORMAT_HEX
					bInitFormatValue = o_o_Mode.Value.ToString().Equals("true");
					iCaretPosition = Convert.ToInt16(o_o_cp.Value);
					iSelectionStart = Convert.ToInt16(o_o_selStart.Value);
					iSelectionEnd = Convert.ToInt16(o_o_selEnd.Value);
					// check if 'password'
					short iModeVal = Convert.ToInt16(variables[iPos + 9].OnlineVarRef.Value);
					if ((iModeVal & 1) == 1)
					{
						// is the password, must be transfered in stOutputValue, display
						bFormatValue = true;
					}
				}
				else
				{
					// Remaining Checked functions: slot iPos is the output value and iPos + 1 the
					// variable value.
					o_o_outputVar = variables[iPos].OnlineVarRef;
					o_o_varVar = variables[iPos + 1].OnlineVarRef;
					bool bCheckedChange = false;
					if (stFunctionCall.Equals("VisuDlg_CheckedExpFloatFormatSwitch") ||
						stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat") ||
						stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
					{
						bCheckedChange = true;
					}
					if (bCheckedChange == true)
					{
						if (stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat"))
						{
							// CheckedChangeNumberFormat and CloseNumpadExtended take min, max and
							// mode from slots 2 to 6 counted from iPos.
							o_o_MinVar = variables[iPos + 2].OnlineVarRef;
							stMin = (string)o_o_MinVar.Value;
							o_o_MaxVar = variables[iPos + 3].OnlineVarRef;
							stMax = (string)o_o_MaxVar.Value;
							o_o_Mode = variables[iPos + 4].OnlineVarRef;
							iIFormatValue = Convert.ToInt32(o_o_Mode.Value);    // NUMFORMAT_DEZ/NUMFORMAT_HEX
																				// check if 'password'
							short iModeVal = Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value);
							if ((iModeVal & 1) == 1)
								bFormatValue = true;       // is the password, must be transfered in stOutputValue, display
														   // sets bInitFormatValue to true / 1
							bHexClicked = variables[iPos + 6].OnlineVarRef.Value.ToString().Equals("1"); //NUMFORMAT_HEX
						}
						else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
						{
							o_o_MinVar = variables[iPos + 2].OnlineVarRef;
							stMin = (string)o_o_MinVar.Value;
							o_o_MaxVar = variables[iPos + 3].OnlineVarRef;
							stMax = (string)o_o_MaxVar.Value;
							o_o_Mode = variables[iPos + 4].OnlineVarRef;
							iIFormatValue = Convert.ToInt32(o_o_Mode.Value);    // NUMFORMAT_DEZ/NUMFORMAT_HEX
							o_o_bInitFormatValue = variables[iPos + 5].OnlineVarRef;
							bInitFormatValue = variables[iPos + 5].OnlineVarRef.Value.ToString().Equals("true");
							// check if 'password'
							short iModeVal = Convert.ToInt16(variables[iPos + 6].OnlineVarRef.Value);
							if ((iModeVal & 1) == 1)
								bFormatValue = true;       // is the password, must be transfered in stOutputValue, display
						}
						else
						{
							short iModeVal = Convert.ToInt16(variables[iPos + 2].OnlineVarRef.Value);
							if ((iModeVal & 1) == 1)
								bFormatValue = true;       // is the password, must be transfered in stOutputValue, display
						}
					}
					// Bug 17424 & 17496: Der 3. Wert ist das Flags-Feld. Achtung: Nicht als Bool interpretieren.
					else if (!stFunctionCall.Equals("VisuDlg_CheckedClear"))
					{
						o_o_bInit = variables[iPos + 2].OnlineVarRef;
						bInit = (bool)o_o_bInit.Value;
						// Umbaustelle 19.11.2010: Laut Definition ist der 4. Parameter ein Flags-Feld
						// Bug "Web: Pl_CwCheckBox" (18001): Wenn der Parameter 4 angegeben wird, so werden damit die Flags behandelt/weitergereicht.
						if (iParameters > 3)
						{
							// Flags-Feld besteht aus den Flags aus enumType TWCheckType
							short iFlagsVal = Convert.ToInt16(variables[iPos + 3].OnlineVarRef.Value);
							// wenn das Flag "VISU_CHECKED_FORMAT_PASSWORD" = 1 gesetzt ist, so wird der Wert als Pwd-Char dargestellt.
							if ((iFlagsVal & 1) == 1)
							{
								bFormatValue = true;   // is the password, must be transfered in stOutputValue, display
							}
						}
						if (iParameters > 4)
						{
							if (stFunctionCall.Equals("VisuDlg_CheckedChangeSignExtended"))
							{
								iIFormatValue = Convert.ToInt32(variables[iPos + 4].OnlineVarRef.Value);
							}
							else
							{
								stTmpToConsume = (string)variables[iPos + 4].OnlineVarRef.Value;
							}
						}
					}
					stOutputValue = (string)o_o_outputVar.Value;
					stVariableValue = (string)o_o_varVar.Value;
				}
				#endregion
			}
			// check type of function call
			if (stFunctionCall.Equals("VisuDlg_ProcessChar") ||
				stFunctionCall.Equals("VisuDlg_ProcessCharW"))
				VisuDlg_ProcessChar(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, bFormatValue, stTmpToConsume);
			else if (stFunctionCall.Equals("VisuDlg_ProcessCharWithInit") || stFunctionCall.Equals("VisuDlg_ProcessCharW_WithInit"))
				VisuDlg_ProcessCharWithInit(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInit, bFormatValue, stTmpToConsume);
			else if (stFunctionCall.Equals("VisuDlg_ProcessBack") || stFunctionCall.Equals("VisuDlg_ProcessBackW"))
				VisuDlg_ProcessBack(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInit);
			else if (stFunctionCall.Equals("VisuDlg_ProcessClear"))
				VisuDlg_ProcessClear(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd);
			else if (stFunctionCall.Equals("VisuDlg_ProcessChangeNumberFormat"))
				VisuDlg_ProcessChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iIFormatValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, bFormatValue, bHexClicked);
			else if (stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended"))
				VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInit, bFormatValue, iIFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_ProcessChangeSign"))
			{
				// A throwaway init flag so plain ChangeSign never clears the value or resets the
				// exponent state.
				bool bDoNotUseInit = false;
				VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bDoNotUseInit, bFormatValue, iIFormatValue);
			}
			else if (stFunctionCall.Equals("VisuDlg_ProcessExp"))
				VisuDlg_ProcessExp(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInit, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_ProcessExpFloatFormatSwitch"))
				VisuDlg_ProcessExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInit, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_CheckedAppend") ||
				stFunctionCall.Equals("VisuDlg_CheckedAppendW"))
				VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bFormatValue, stTmpToConsume);
			else if (stFunctionCall.Equals("VisuDlg_CheckedBack") ||
				stFunctionCall.Equals("VisuDlg_CheckedBackW"))
				VisuDlg_CheckedBack(ref stOutputValue, ref stVariableValue, ref bInit);
			else if (stFunctionCall.Equals("VisuDlg_CheckedChangeSign"))
				VisuDlg_CheckedChangeSign(ref stOutputValue, ref stVariableValue, ref bInit, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_CheckedAppendExp"))
				VisuDlg_CheckedAppendExp(ref stOutputValue, ref stVariableValue, ref bInit, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_CheckedExpFloatFormatSwitch"))
				VisuDlg_CheckedExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlg_CheckedClear"))
				VisuDlg_CheckedClear(ref stOutputValue, ref stVariableValue);
			else if (stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat"))
				VisuDlg_CheckedChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iIFormatValue, bFormatValue, bHexClicked);
			else if (stFunctionCall.Equals("VisuDlg_CheckedChangeSignExtended"))
				VisuDlg_CheckedChangeSignExtended(ref stOutputValue, ref stVariableValue, ref bInit, bFormatValue, iIFormatValue);
			else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended2"))
			{
				VisuDlgUtil_CloseNumpadExtended2(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iIFormatValue, ref bInitFormatValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, bFormatValue);
			}
			else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
				VisuDlgUtil_CloseNumpadExtended(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iIFormatValue, ref bInitFormatValue, bFormatValue);
			else if (stFunctionCall.Equals("VisuDlgUtil_SetbInitFormatValue"))
				VisuDlgUtil_SetbInitFormatValue(ref bInitFormatValue, bFormatValue);//NUMFORMAT_HEX
																					// have to write out variables
			if (o_o_outputVar is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_outputVar).Variable.WriteValueAsString(stOutputValue, arguments.GeneratedVisualizationInstance.GlobalContext);
			if (o_o_varVar is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_varVar).Variable.WriteValueAsString(stVariableValue, arguments.GeneratedVisualizationInstance.GlobalContext);
			if (o_o_bInit is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_bInit).Variable.WriteValue(bInit, arguments.GeneratedVisualizationInstance.GlobalContext);
			if (o_o_Mode is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_Mode).Variable.WriteValue(iIFormatValue, arguments.GeneratedVisualizationInstance.GlobalContext);
			if (o_o_MinVar is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_MinVar).Variable.WriteValue(stMin, arguments.GeneratedVisualizationInstance.GlobalContext);
			if (o_o_MaxVar is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_MaxVar).Variable.WriteValue(stMax, arguments.GeneratedVisualizationInstance.GlobalContext);
			// bug 13101: write back always, if bInitFormatValue is set
			if (o_o_bInitFormatValue is ILocalVisualizationVarRef) ((ILocalVisualizationVarRef)o_o_bInitFormatValue).Variable.WriteValue(bInitFormatValue, arguments.GeneratedVisualizationInstance.GlobalContext);

			// could be null
			if (o_o_cp != null && o_o_cp is ILocalVisualizationVarRef)
			{
				((ILocalVisualizationVarRef)o_o_cp).Variable.WriteValue(iCaretPosition, arguments.GeneratedVisualizationInstance.GlobalContext);
			}
			if (o_o_selStart != null && o_o_selStart is ILocalVisualizationVarRef)
			{
				((ILocalVisualizationVarRef)o_o_selStart).Variable.WriteValue(iSelectionStart, arguments.GeneratedVisualizationInstance.GlobalContext);
			}
			if (o_o_selEnd != null && o_o_selEnd is ILocalVisualizationVarRef)
			{
				((ILocalVisualizationVarRef)o_o_selEnd).Variable.WriteValue(iSelectionEnd, arguments.GeneratedVisualizationInstance.GlobalContext);
			}
		}

		/// <summary>
		/// Public entry: checks the argument slots of the call at iPos, runs it only if all are
		/// present, and always advances iPos by that call's parameter count.
		/// </summary>
		public static void DoFunctionCall(IIntegratedVisuInputActionExecuteArguments arguments, ICallExpression callExpression, IInputVariable[] variables, ref int iPos)
		{
			// check valid range
			string stCallee = ((IExprement)callExpression.Callee).ToString();
			// The counts here must match those in CheckFunctionCall, otherwise iPos drifts out of
			// step for the calls that follow.
			if (stCallee.Equals("VisuDlg_ProcessChar") ||
				stCallee.Equals("VisuDlg_ProcessCharW"))
			{
				if (CheckParameters(variables, 7, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 7);
				}
				iPos = iPos + 7;
			}
			else if (stCallee.Equals("VisuDlg_ProcessBack") ||
					 stCallee.Equals("VisuDlg_ProcessBackW"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 6);
				}
				iPos = iPos + 6;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessCharWithInit") ||
					 ((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessCharW_WithInit") ||
					 ((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeSignExtended"))
			{
				if (CheckParameters(variables, 8, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 8);
				}
				iPos = iPos + 8;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessClear"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 6);
				}
				iPos = iPos + 6;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeNumberFormat"))
			{
				if (CheckParameters(variables, 10, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 10);
				}
				iPos = iPos + 10;
			}
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessChangeSign"))
			{
				if (CheckParameters(variables, 6, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 6);
				}
				iPos = iPos + 6;
			}

			#region Extended Functions
			// ab hier umgebaut, um soviele parameter wie angegeben zu liefern
			//
			else if (((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessExpFloatFormatSwitch") ||
				((IExprement)callExpression.Callee).ToString().Equals("VisuDlg_ProcessExp"))
			{
				if(CheckParameters(variables,7,ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 7);
				}
				iPos = iPos + 7;
			}
			else if (stCallee.Equals("VisuDlg_CheckedAppend") ||
				stCallee.Equals("VisuDlg_CheckedAppendW") ||
				stCallee.Equals("VisuDlg_CheckedChangeSignExtended"))
			{
				if (CheckParameters(variables, 5, ref iPos))
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 5);
				iPos = iPos + 5;
			}
			else if (stCallee.Equals("VisuDlg_CheckedBack") ||
				stCallee.Equals("VisuDlg_CheckedBackW") ||
				stCallee.Equals("VisuDlg_CheckedExpFloatFormatSwitch") ||
				stCallee.Equals("VisuDlg_CheckedClear"))
			{
				if (CheckParameters(variables, 3, ref iPos))
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 3);
				iPos = iPos + 3;
			}
			else if (stCallee.Equals("VisuDlg_CheckedChangeSign") ||
				stCallee.Equals("VisuDlg_CheckedAppendExp"))
			{
				if (CheckParameters(variables, 4, ref iPos))
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 4);
				iPos = iPos + 4;
			}
			else if (stCallee.Equals("VisuDlgUtil_SetbInitFormatValue"))
			{
				if (CheckParameters(variables, 2, ref iPos))
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 4);
				iPos = iPos + 2;
			}
			else if (stCallee.Equals("VisuDlg_CheckedChangeNumberFormat") ||
				stCallee.Equals("VisuDlgUtil_CloseNumpadExtended"))
			{
				if (CheckParameters(variables, 7, ref iPos))
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 7);
				iPos = iPos + 7;
			}
			else if (stCallee.Equals("VisuDlgUtil_CloseNumpadExtended2"))
			{
				if (CheckParameters(variables, 10, ref iPos))
				{
					DoFunctionCall(arguments, ((IExprement)callExpression.Callee).ToString(), variables, iPos, 10);
				}
				iPos = iPos + 10;
			}
			#endregion
		}

		/// <summary>
		/// Returns the literal's value as text for Bool, Float, Int, UInt and String; any other
		/// kind, or an expression without a literal of those kinds, yields an empty string.
		/// </summary>
		public static string GetStringLiteralValue(IExpression expr)
		{
			IScope scope = APEnvironment.LanguageModelMgr.GlobalSignatures(false);
			ILiteralValue literal = expr.Literal(scope);
			object oValue = null;
			switch (literal.KindOf)
			{
				case KindOfLiteral.Bool:
					oValue = literal.Bool;
					break;
				case KindOfLiteral.Float:
					oValue = literal.Float;
					break;
				case KindOfLiteral.Int:
					oValue = literal.SignedLong;
					break;
				case KindOfLiteral.String:
					// A single quote or dollar sign is written with a leading dollar so the result
					// stays a valid quoted ST string literal.
					if ((literal.String == "'") || (literal.String == "$"))
						oValue = String.Format("'${0}'", literal.String);
					else
						oValue = String.Format("'{0}'", literal.String);
					break;
				case KindOfLiteral.UInt:
					oValue = literal.UnsignedLong;
					break;
			}

			if (oValue != null)
				return oValue.ToString();
			else
				return string.Empty;
		}
		#endregion
		
		#region ST-functions
		// check- & init-code
		private static void DialogCheckInit(ref string stOutputValue, ref string stVariableValue, ref bool bInit)
		{
			// On the first key after the dialog opens the old value is discarded, so the first
			// input replaces rather than extends it; the flag is cleared so later keys append.
			if (bInit)
			{
				stOutputValue = string.Empty;
				stVariableValue = string.Empty;
				bInit = false;
			}
		}

		// common check and init of static variable
		private static void DialogCheckInitForExponential(ref bool bInit, string stVariableValue)
		{
			// Unlike DialogCheckInit this keeps the value and only sets the shared exponent mode
			// from it, e.g. "1.2E+003" starts in exponent mode.
			if (bInit)
			{
				bInit = false;
				// _XExp is static and shared by every dialog in the process, so it is reset here
				// from the current value.
				_XExp = false;
				// bug 17980: beim Start der Dialog-Anzeige umschalten.
				// Ist der Wert (der angezeigt werden soll) mit E / e-gekennzeichnet?
				if (stVariableValue.Contains("e") || stVariableValue.Contains("E"))
				{
					_XExp = true;
				}
			}
		}

		// [VisuDlg_CheckedAppend]
		/// <summary>
		/// Checks if a decimal point (in standard range) 
		///					to the output_value and variable_value may be appended</summary>
		/// in: variable_value, to append char stToConsume
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedAppend(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword, string stToAppend)
		{
			// Appends at the end, not at a caret, and does not check the value's length or
			// content.
			DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
			// some limitation is missing, the value can oveflow
			stVariableValue = stVariableValue + stToAppend;

			// Masked mode adds one PASSWORD_CHAR per appended call, not per appended character, so
			// a multi-character append still adds a single star.
			if (bPassword) // switch the password
				stOutputValue = stOutputValue + PASSWORD_CHAR;
			else      // output_value: variable_value
				stOutputValue = stVariableValue;

			return true;
		}

		// [VisuDlg_CheckedAppendExp]
		/// <summary>
		/// Adds the exponent symbol e to the output_value and variable_value.</summary>
		/// in: variable_value, bPassword
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedAppendExp(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword)
		{
			bool bInitTemp = false;
			short iCaretPosition = 0;
			short iSelectionStart = 0;
			short iSelectionEnd = 0;
			// Init is applied here, so the ProcessExp call below gets a false flag and does not
			// reset the exponent state again.
			DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
			// Umbau 18.11.2010, Parameter, kein FALSE.
			VisuDlg_ProcessExp(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInitTemp, bPassword);
			return true;
		}

		/// <summary>
		/// Sets the exponent symbol Exp in exponential mode or appends it</summary>
		/// in:	variable_value, bPassword
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>
		public static bool VisuDlg_ProcessExp(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword)
		{
			// Does nothing when already in exponent mode, so pressing the key twice adds only one
			// exponent.
			DialogCheckInitForExponential(ref bInit, stVariableValue);
			// now we have a decimal variable_value, change to exponential
			if (!_XExp)
			{
				_XExp = true;
				// An empty value becomes "0e+0"; a value such as "1.5" becomes "1.5e+0".
				if (stVariableValue == string.Empty) // if nothing in variable_value set a "0"
				{
					VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "0");
				}
				VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "e");
				VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "+");
				// bInit was cleared above, so these appends never wipe what was just added.
				VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "0");
				// now we have RealOrDecimal in exponential format, xExp == TRUE, could be 1.23 e+001
				iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
				iSelectionStart = iSelectionEnd = iCaretPosition;
			}
			return true;
		}

		// [VisuDlg_CheckedExpFloatFormatSwitch]
		/// <summary>
		/// Toggles between exponential and decimal mode, doesn't switch the CheckBox</summary>
		/// in: variable_value, bPassword
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedExpFloatFormatSwitch(ref string stOutputValue, ref string stVariableValue, bool bPassword)
		{
			// result of checked operation... not needed
			bool bInitTemp = false;
			short iCaretPosition = 0;
			short iSelectionStart = 0;
			short iSelectionEnd = 0;
			// Umbau 18.11.2010, Parameter, kein FALSE.
			VisuDlg_ProcessExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInitTemp, bPassword);
			return true;
		}

		/// <summary>
		/// Toggles between exponential and decimal mode</summary>
		/// <param name="bPassword">Password-Display</param>
		/// <returns>bool</returns>
		public static bool VisuDlg_ProcessExpFloatFormatSwitch(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword)
		{
			// The exponent state is only toggled here, starting from what the init step detected.
			DialogCheckInitForExponential(ref bInit, stVariableValue);
			
			float fTemp;
			int iComma = stVariableValue.IndexOf('.');
			// A separator at index 0 is not swapped, since only positions above zero are handled.
			if (iComma > 0)
			{
				// The culture separator must be used for the "float.Parse()" procedure
				stVariableValue = stVariableValue.Remove(iComma, 1);
				stVariableValue = stVariableValue.Insert(iComma, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			}
			// to allow float and exponential format (real) is a float used
			// see also Task Extended Information
			fTemp = (stVariableValue == string.Empty) ? 0 : float.Parse(stVariableValue);
			if (!_XExp)
			{
				_XExp = true;
				// "E" gives six decimals and a three-digit exponent, e.g. 1.5 becomes
				// "1.500000E+003" for 1500 with the culture separator.
				stVariableValue = fTemp.ToString("E");
			}
			else
			{
				_XExp = false;
				// "F" gives two decimals, e.g. 1500 becomes "1500.00".
				stVariableValue = fTemp.ToString("F");
			}
			iComma = stVariableValue.IndexOf(',');
			// The culture separator from ToString is turned back into '.' so stored values always
			// use '.'.
			if (iComma > 0)
			{
				// the English separator is used as default, German "," is to be replaced by ".".
				stVariableValue = stVariableValue.Remove(iComma, 1);
				stVariableValue = stVariableValue.Insert(iComma, ".");
			}
			stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
			// set caret and selection
			iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
			iSelectionStart = iSelectionEnd = iCaretPosition;
			return true;
		}

		// common check and init of static variable
		internal static void ChangeExpToFloatIfNeeded(ref string stValue)
		{
			// bug 17980: beim Start der Dialog-Anzeige umschalten.
			// Ist der Wert (der angezeigt werden soll) mit E / e-gekennzeichnet?
			if (stValue.Contains("e") || stValue.Contains("E"))
			{
				float fTemp;
				int iComma = stValue.IndexOf('.');
				if (iComma > 0)
				{
					// The culture separator must be used for the "float.Parse()" procedure
					stValue = stValue.Remove(iComma, 1);
					stValue = stValue.Insert(iComma, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				}
				// to allow float and exponential format (real) is a float used
				// see also Task Extended Information
				fTemp = float.Parse(stValue);
				_XExp = false;
				stValue = fTemp.ToString("F");
				iComma = stValue.IndexOf(',');
				if (iComma > 0)
				{
					// the English separator is used as default, German "," is to be replaced by ".".
					stValue = stValue.Remove(iComma, 1);
					stValue = stValue.Insert(iComma, ".");
				}
			}
		}

		/// <summary>
		/// Keeps caret and selection sensible after the value was replaced by a text of another
		/// length; all positions count from 1.
		/// </summary>
		private static void VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(int iTextLengthBeforeChange, string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd)
		{
			int nTextLengthAfterChange = stVariableValue.Length;
			// Caret index start at 1
			int iOldCaretPosition = iTextLengthBeforeChange + 1;
			int iNewCaretPosition = nTextLengthAfterChange + 1;


			// Scenario 1: everything is selected -> keep selection
			if (1 == iSelectionStart && iSelectionEnd == iOldCaretPosition)
			{
				// update 'end'
				iSelectionEnd = (short)iNewCaretPosition;
				// update 'caret' if needed
				if (1 < iCaretPosition)
				{
					iCaretPosition = iSelectionEnd;
				}
			}
			// Scenario 2: Nothing selected, caret at end of text -> keep it there
			else if (iSelectionStart == iOldCaretPosition && iSelectionEnd == iOldCaretPosition &&
					 iCaretPosition == iOldCaretPosition)
			{
				iCaretPosition = (short)iNewCaretPosition;
				iSelectionStart = iCaretPosition;
				iSelectionEnd = iCaretPosition;
			}
			// Scenario 3: caret located out behind the end of te text -> adjust to end of text
			else
			{
				// A caret beyond the new end is pulled back to it and the selection collapses
				// there; a caret inside the text keeps its place.
				if (iNewCaretPosition < iCaretPosition)
				{
					iCaretPosition = (short)iNewCaretPosition;
					iSelectionStart = iCaretPosition;
					iSelectionEnd = iCaretPosition;
				}
				// otherwise let current caret and selection as they are
			}
		}

		/// <summary>
		/// 1. Wrapper for call of the ST function VisuDlg_CheckedChangeNumberFormat
		/// 2. Adapt Caret and selection to new text
		/// 3. Assumes that no change to selection resp. caret-position was made before this function is called
		/// </summary>
		internal static bool VisuDlg_ProcessChangeNumberFormat(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, bool bPassword, bool bHexclicked)
		{
			// The length must be taken before the conversion so the old end position can be
			// recognised.
			int iTextLengthBeforeChange = stVariableValue.Length;
			// freeze start setting - only for reading
			VisuDlg_CheckedChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iFormatValue, bPassword, bHexclicked);
			// adapt Caret and selection to new text
			VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(iTextLengthBeforeChange, stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd);
			// Always returns false, even though the conversion reports true.
			return false;
		}

		// [VisuDlg_CheckedChangeNumberFormat]
		public static bool VisuDlg_CheckedChangeNumberFormat(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, bool bPassword, bool bHexclicked)
		{
			float fTemp;
			int iTemp;
			bool bInitTemp = false;
			// Mode changes only when the pressed key differs from the current mode; pressing the
			// active key leaves the value untouched.
			if ((iFormatValue == 1) && (bHexclicked == false))
			{
				iFormatValue = 0;
				bInitTemp = true;
			}
			else if ((iFormatValue == 0) && (bHexclicked == true))
			{
				iFormatValue = 1;
				bInitTemp = true;
			}
			// With an empty value only the mode flips; min and max are not converted.
			if (stVariableValue == string.Empty)
				return true;
			else
			{
				if (bInitTemp)
				{
					if (iFormatValue == 1)
					{
						// change from exp to floating point value
						if (_XExp)
						{
							// Exponent text cannot be turned into hex, so it is first switched to
							// fixed-point.
							VisuDlg_CheckedExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, bPassword);
						}
						// bug 17980: beim Start der Dialog-Anzeige umschalten.
						// Ist der Wert (der angezeigt werden soll) mit E / e-gekennzeichnet?
						ChangeExpToFloatIfNeeded(ref stMin);
						ChangeExpToFloatIfNeeded(ref stMax);
					}
					// Separators become the culture's for float.Parse; in hex to
					// decimal direction no '.' is expected.
					int iComma = stVariableValue.IndexOf('.');
					if (iComma > 0)
					{
						stVariableValue = stVariableValue.Remove(iComma, 1);
						stVariableValue = stVariableValue.Insert(iComma, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					}
					iComma = stMin.IndexOf('.');
					if (iComma > 0)
					{
						stMin = stMin.Remove(iComma, 1);
						stMin = stMin.Insert(iComma, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					}
					iComma = stMax.IndexOf('.');
					if (iComma > 0)
					{
						stMax = stMax.Remove(iComma, 1);
						stMax = stMax.Insert(iComma, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					}
					if (iFormatValue == 1) // from dez to hex
					{
						// float, convert in DINT <-> INT
						fTemp = float.Parse(stVariableValue);
						// Convert.ToInt32 rounds to the nearest integer, ties to even: 2.5 gives
						// 2, 3.5 gives 4, 255.4 gives 255 shown as "FF".
						iTemp = System.Convert.ToInt32(fTemp);
						// DINT to HEX
						stVariableValue = iTemp.ToString("X");
						fTemp = float.Parse(stMin);
						iTemp = System.Convert.ToInt32(fTemp);
						stMin = iTemp.ToString("X");
						fTemp = float.Parse(stMax);
						iTemp = System.Convert.ToInt32(fTemp);
						stMax = iTemp.ToString("X");
					}
					else // from hex to decimal
					{
						// HEX to DINT
						iTemp = int.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
						// DINT to decimal
						stVariableValue = iTemp.ToString("D");
						iTemp = int.Parse(stMin, System.Globalization.NumberStyles.HexNumber);
						stMin = iTemp.ToString("D");
						iTemp = int.Parse(stMax, System.Globalization.NumberStyles.HexNumber);
						stMax = iTemp.ToString("D");

					}
					// The display is rebuilt from scratch so masked output matches the new length.
					stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
				}// xInit
			}// else from if (stVariableValue == "")
			return true;
		}

		// [VisuDlg_CheckedClear]
		/// <summary>
		/// Erases the variable_value and output_value of the calling element
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value
		/// </summary>
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedClear(ref string stOutputValue, ref string stVariableValue)
		{
			stOutputValue = string.Empty;
			stVariableValue = string.Empty;
			// stops internal exponential mode
			_XExp = false;
			return true;
		}

		/// <summary>
		/// 1. Wrapper for call of the ST function VisuDlg_CheckedClear
		/// 2. Adapt Caret and selection to new text
		/// 3. Assumes that no change to selection resp. caret-position was made before this function is called
		/// </summary>
		public static bool VisuDlg_ProcessClear(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd)
		{
			VisuDlg_CheckedClear(ref stOutputValue, ref stVariableValue);
			// Caret and selection go to position 1, the start of an empty text.
			iCaretPosition = 1;
			iSelectionStart = 1;
			iSelectionEnd = 1;
			// Always returns false.
			return false;
		}

		// [VisuDlg_CheckedBack]
		/// <summary>
		/// Removes the last character from the output_value and variable_value</summary>
		/// in : bool bInit
		/// inout/ret out: output_value, variable_value, use stOutputValue as direct fill
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedBack(ref string stOutputValue, ref string stVariableValue, ref bool bInit)
		{
			// Removes from the end regardless of any caret position.
			DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
			if (stVariableValue.Length > 0)
			{
				// some extra backspace handling due to stop exponential mode
				if (_XExp)
				{
					// Deleting the exponent marker 'e' itself ends exponent mode; deleting digits
					// of the exponent keeps it.
					if (stVariableValue[stVariableValue.Length - 1] == 'e')
					{
						_XExp = false;
					}
				}
				// remove last char 
				stVariableValue = stVariableValue.Remove(stVariableValue.Length - 1);
			}
			// The display is shortened on its own, so it loses one character even when the value
			// was already empty.
			if (stOutputValue.Length > 0)
				stOutputValue = stOutputValue.Remove(stOutputValue.Length - 1);
			return true;
		}

		// [VisuDlg_CheckedChangeSign]
		/// <summary>
		/// Sets sign to an existing value</summary>
		/// in:  variable_value, output_value, bool bInit, bool bPassword
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>
		public static bool VisuDlg_CheckedChangeSign(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword)
		{
			return VisuDlg_CheckedChangeSignExtended(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, 0);
		}

		// [VisuDlg_CheckedChangeSignExtended]
		/// <summary>
		/// Sets sign to an existing value</summary>
		/// in:  variable_value, output_value, bool bInit, bool bPassword
		/// inout/ret: output_value, use stOutputValue for calling string, out if directly written value	
		/// <returns>bool</returns>		
		public static bool VisuDlg_CheckedChangeSignExtended(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword, int iFormatValue)
		{
			bool bInitTemp = false;
			short iCaretPosition = 0;
			short iSelectionStart = 0;
			short iSelectionEnd = 0;
			// Init is applied here; the call below gets a fresh false flag so it does not reset
			// the exponent state again.
			DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
			// Umbau 18.11.2010, Parameter auf Locals gelöst.
			return VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInitTemp, bPassword, iFormatValue);
		}

		/// <summary>
		/// Sets sign to an existing value
		/// handles the caret and the selection</summary>
		/// <returns>bool</returns>		
		public static bool VisuDlg_ProcessChangeSignExtended(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword, int iFormatValue)
		{
			// An empty value is left as it is; in masked mode the display is not touched either.
			DialogCheckInitForExponential(ref bInit, stVariableValue);
			if (stVariableValue.Length > 0)
			{
				// normal mode
				if (!_XExp)
				{
					// In plain mode a leading '-' is removed and caret and selection move one left
					// to stay on the same digit.
					if (stVariableValue[0] == '-')
					{
						stVariableValue = stVariableValue.Remove(0, 1);
						// Masked display drops its first star to stay as long as the value.
						if (bPassword) // password-handling
							stOutputValue = stOutputValue.Remove(0, 1);
						iCaretPosition = (short)(iCaretPosition - 1);
						iSelectionStart = (short)(iSelectionStart - 1);
						iSelectionEnd = (short)(iSelectionEnd - 1);
					}
					else
					{
						// hex-mode
						if (iFormatValue == 1)
						{
							int iTemp = int.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
							iTemp *= -1;
							stVariableValue = iTemp.ToString("X");
						}
						else
						{
							stVariableValue = MINUS_CHAR + stVariableValue;
						}
						// password-handling
						if (bPassword) // password-handling
							stOutputValue = stOutputValue + PASSWORD_CHAR;
						// Only the decimal prefix shifts the text right by one, so only then does
						// the caret move with it.
						if (iFormatValue == 0)
						{
							iCaretPosition = (short)(iCaretPosition + 1);
							iSelectionStart = (short)(iSelectionStart + 1);
							iSelectionEnd = (short)(iSelectionEnd + 1);
						}
					}
					// to make sure that the caret and the selection is synchron
					if (iFormatValue == 1)
					{
						// Hex text length can change arbitrarily, so caret and selection go to its
						// end.
						iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
						iSelectionStart = iCaretPosition;
						iSelectionEnd = iCaretPosition;
					}
				}
				else
				{
					// exponential mode
					int iExpIndex = stVariableValue.IndexOfAny(new char[] { 'e', 'E' });
					if (iExpIndex > 0 && iExpIndex + 1 < stVariableValue.Length)
					{
						// The exponent sign is flipped, not the mantissa: "1.5e+0" becomes
						// "1.5e-0"; a character must follow the 'e'.
						if (stVariableValue[iExpIndex + 1] == '-')
						{
							stVariableValue = stVariableValue.Remove(iExpIndex + 1, 1);
							stVariableValue = stVariableValue.Insert(iExpIndex + 1, "+");
						}
						else
						{
							stVariableValue = stVariableValue.Remove(iExpIndex + 1, 1);
							stVariableValue = stVariableValue.Insert(iExpIndex + 1, "-");
						}
					}
				}
			}
			// In plain mode the display is just the value; masked display was adjusted above.
			if (!bPassword) stOutputValue = stVariableValue;
			return true;
		}

		/// <summary>
		/// Checks if value is in hexadecimal format (iFormatValue == 1) and
		/// changes the value to decimal format (iFormatValue == 0).</summary>
		/// in: stMin, stMax, stVariableValue, iFormatValue
		/// inout/ret: stOutputValue
		/// <returns>bool</returns>
		public static bool VisuDlgUtil_CloseNumpadExtended(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, ref bool bInitFormatValue, bool bPassword)
		{
			bool bChanged = false;
			// Converts value, min and max back to decimal when leaving hex, e.g. "FF" becomes
			// "255".
			if (1 == iFormatValue) // 1 == hex
			{
				bChanged = true;
				int iTemp = int.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
				stVariableValue = iTemp.ToString("D");
				stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
				iFormatValue = 0;     // mode low
				iTemp = int.Parse(stMin, System.Globalization.NumberStyles.HexNumber);
				stMin = iTemp.ToString("D");
				iTemp = int.Parse(stMax, System.Globalization.NumberStyles.HexNumber);
				stMax = iTemp.ToString("D");
			}
			// Cleared on every close, whether or not a conversion took place.
			bInitFormatValue = false;

			// True only when the text was converted, which tells callers whether caret and
			// selection must be adjusted.
			return bChanged;
		}

		/// <summary>
		/// Checks if value is in hexadecimal format (iFormatValue == 1) and
		/// changes the value to decimal format (iFormatValue == 0).</summary>
		/// in: stMin, stMax, stVariableValue, iFormatValue
		/// inout/ret: stOutputValue
		/// <returns>bool</returns>
		public static bool VisuDlgUtil_CloseNumpadExtended2(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, ref bool bInitFormatValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, bool bPassword)
		{
			// The length must be read before closing so the old end position can be recognised.
			int iTextLengthBeforeChange = stVariableValue.Length;
			if (VisuDlgUtil_CloseNumpadExtended(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iFormatValue, ref bInitFormatValue, bPassword))
			{
				// The text was really changed -> adjust Caret and selection to new text
				VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(iTextLengthBeforeChange, stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd);
			}
			// Always returns false.
			return false;
		}

		/// <summary>
		/// Sets bInitFormatValue to the value newValue.</summary>
		/// <returns>bool</returns>
		// ST-Function is import because it's called by C# directly. Can be called from ST-code and has to be marked imported.
		public static bool VisuDlgUtil_SetbInitFormatValue(ref bool bInitFormatValue, bool bNewValue)
		{
			bInitFormatValue = bNewValue;
			return true;
		}


		/// <summary>
		/// Masked output has exactly one PASSWORD_CHAR per value character, e.g. "1234" gives
		/// "****"; an empty value gives an empty display.
		/// </summary>
		internal static string UpdateOutputValue(string stVariableValue, bool bPassword)
		{
			string stOutputValue;
			if (bPassword) // changed, no handling more, create "*" string
			{
				stOutputValue = string.Empty;
				for (int CI = 0; CI <= stVariableValue.Length - 1; CI++)
				{
					stOutputValue += PASSWORD_CHAR;
				}
			}
			else      // output_value: variable_value
			{
				stOutputValue = stVariableValue;
			}
			return stOutputValue;
		}

		// [VisuDlg_ProcessChar]
		internal static void VisuDlg_ProcessChar(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, bool bPassword, string stToConsume)
		{
			bool bInitTemp = false;
			VisuDlg_ProcessCharWithInit(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref bInitTemp, bPassword, stToConsume);
		}

		// [VisuDlg_ProcessCharWithInit]
		/// <summary>
		/// Appends the consume-string at specified (selection/caret) position
		/// and updates the output_value </summary>
		/// in: variable_value, iCaretPosition, iSelectionStart, iSelectionEnd, stToConsume
		/// inout/ret: output_value,  use stOutputValue for calling string, out if directly written value	
		/// <returns>void</returns>
		internal static void VisuDlg_ProcessCharWithInit(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword, string stToConsume)
		{
			// Positions count from 1, so position p is string index p - 1.
			int iStart = 0;
			int iCount = 0;
			char[] chSelTemp = null;
			StringBuilder sbVariableValue = new StringBuilder(stVariableValue);
			StringBuilder sbOutputValue = new StringBuilder(stOutputValue);
			// check init and/or exponential mode
			DialogCheckInitForExponential(ref bInit, stVariableValue);
			int iValueLength = stVariableValue.Length;
			// deep handling, we have in variable_value the real value, in output_value the actual/displayed value
			// variable_value: that should be increased, normal handling, in output_value we have the "*" char
			// this string is increased if xPassword is true
			string stOutputValueTempString = stToConsume;
			if (bPassword)
			{
				// switch the password
				stOutputValueTempString = PASSWORD_CHAR;
			}
			if (iSelectionStart == iSelectionEnd)      // possibly string in variable_value ...
			{
				// insert the char in variable_value / output_value, caret_start takes care of correct position
				if (iCaretPosition <= iValueLength)
				{
					iStart = iCaretPosition;
					// List indexes starts at 0, caret position at 1
					sbVariableValue.Insert(iStart - 1, stToConsume);
					// lock for "*"
					sbOutputValue.Insert(iStart - 1, stOutputValueTempString);
				}
					// iCaretPosition < iValueLength == someting with selection or navigation wrong
				else if (iValueLength < iCaretPosition)
				{
					// can only append on the end for normal operation
					sbVariableValue.Append(stToConsume);
					// lock for "*"
					sbOutputValue.Append(stOutputValueTempString);
				}
			}
			else                          // an insert position is selected, start combination
			{
				// With a selection the caret moves to its start and the selected text is replaced,
				// e.g. "1234" with 2 to 4 selected and "9" gives "194".
				iCaretPosition = iSelectionStart;
				// find the insert position in variable_value / output_value
				// remove the selection area
				// difference between selection array start and end
				iCount = iSelectionEnd - iSelectionStart;
				chSelTemp = new char[iCount];
				// The removed text is kept to decide below whether the exponent was deleted.
				sbVariableValue.CopyTo(iSelectionStart - 1, chSelTemp, 0, iCount);
				// remove the selection
				sbVariableValue.Remove(iSelectionStart - 1, iCount);
				// The display loses the same range, which relies on it matching the value
				// character for character.
				sbOutputValue.Remove(iSelectionStart - 1, iCount);
				//
				// insert the char in variable_value
				iStart = iSelectionStart;
				sbVariableValue.Insert(iStart - 1, stToConsume);
				// lock for "*"
				sbOutputValue.Insert(iStart - 1, stOutputValueTempString);
			}
			// move caret
			iCaretPosition = (short)(iCaretPosition + 1);
			iSelectionStart = iCaretPosition;
			iSelectionEnd = iCaretPosition;
			// exponential mode handling
			if (_XExp && chSelTemp != null)
			{
				// im ST-Source steht dort nichts, jedoch muss es natürlich auch zurückgesetzt werden, da der exponentielle Bereich geändert wurde -> Bug: 17425
				string stChSelTemp = new string(chSelTemp);
				// Exponent mode ends only if the removed selection contained 'e'.
				_XExp = !stChSelTemp.Contains("e");
			}
			// write back to pointer variable
			stVariableValue = sbVariableValue.ToString();          // char(0) - Ende Zeichn
			stOutputValue = sbOutputValue.ToString();        // char(0) - Ende Zeichn
		}

		// [VisuDlg_ProcessBack]
		/// <summary>
		/// Handles the backspace by removing the character at selection/caret position 
		/// inout/ret: output_value, variable_value, use stOutputValue as direct fill,
		/// iCaretPosition, iSelectionStart, iSelectionEnd
		/// </summary>
		internal static void VisuDlg_ProcessBack(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit)
		{
			int iStart = 0;
			int iCount = 0;
			char[] chSelTemp = null;
			StringBuilder sbVariableValue = new StringBuilder(stVariableValue);
			StringBuilder sbOutputValue = new StringBuilder(stOutputValue);
			// check init and/or exponential mode
			DialogCheckInitForExponential(ref bInit, stVariableValue);
			int iValueLength = stVariableValue.Length;
			// An empty value leaves everything unchanged.
			if (0 < iValueLength)
			{
				if (iSelectionStart == iSelectionEnd)
				{
					// caret at (or behind) the end of the text
					if (iValueLength + 1 <= iCaretPosition)
					{
						chSelTemp = new char[1];
						sbVariableValue.CopyTo(iValueLength - 1, chSelTemp, 0, 1);
						// List indexes starts at 0, caret position at 1
						// remove the last value
						sbVariableValue.Remove(iValueLength - 1, 1);
						sbOutputValue.Remove(iValueLength - 1, 1);
						iCaretPosition = (short)(iCaretPosition - 1);
					}
					// caret is not at end
					else if (1 < iCaretPosition)
					{
						iStart = iCaretPosition - 1;
						chSelTemp = new char[1];
						sbVariableValue.CopyTo(iStart - 1, chSelTemp, 0, 1);
						// List indexes starts at 0, caret position at 1
						// remove the last value
						sbVariableValue.Remove(iStart - 1, 1);
						sbOutputValue.Remove(iStart - 1, 1);
						iCaretPosition = (short)(iCaretPosition - 1);
					}
				}
				else // Fall 1:  Selektion is active, remove the selection and set selection/cursor
				{
					// gleicht Funktion VisuDlg_CheckedBack(), außer das hier noch mehr Zeichen entfernt werden kann:
					iCaretPosition = iSelectionStart;
					// find the insert position in variable_value / output_value
					// remove the selection area
					// difference between selection array start and end
					iCount = iSelectionEnd - iSelectionStart;
					chSelTemp = new char[iCount];
					sbVariableValue.CopyTo(iSelectionStart - 1, chSelTemp, 0, iCount);
					// remove the selection
					sbVariableValue.Remove(iSelectionStart - 1, iCount);
					sbOutputValue.Remove(iSelectionStart - 1, iCount);
					iSelectionEnd = iSelectionStart;
				}
			}
			// exponential mode handling
			if (_XExp && chSelTemp != null)
			{
				// note: this handling is not provided in ST-source
				string stChSelTemp = new string(chSelTemp);
				_XExp = !stChSelTemp.Contains("e");
			}
			// write back to pointer variable
			stVariableValue = sbVariableValue.ToString();          // char(0) - Ende Zeichn
			stOutputValue = sbOutputValue.ToString();        // char(0) - Ende Zeichn
		}
		#endregion
	}
}
