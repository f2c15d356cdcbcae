/*
 * Implements the host-side callbacks that generated visualization code calls at runtime. These
 * cover translated text lookup, printf-style formatting, reading and validated writing of online
 * variables, date and time conversions, text list queries and dialog interface lookup. Text
 * crosses this boundary null-terminated: incoming arrays are cut at the first null char by
 * ToString, and outgoing strings get one trailing null from ToIecString. Edit box input runs
 * through Visu_FctWriteValueIfValidConverted, which scans the text, builds a .NET value in
 * RetrieveObject and checks it in CheckBounds before writing. Literal text comes from a converter
 * that is rebuilt when online options change, which also raises the flag read through
 * HaveToInvalidateAll.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    [TypeGuid("{6E8A09AC-AD1D-4366-BAAB-704271BA8DE7}")]
    public sealed class RequiredExternalMethods : IRequiredExternalMethods6
    {
        #region Variables
        /// <summary>
        /// Set to the single null character by the static constructor; it is appended to outgoing
        /// strings and stripped from border variable names.
        /// </summary>
        private static readonly string NULL_CHAR;
        
        /// <summary>
        /// Tick count of 1970-01-01 00:00 UTC, used as the zero point for millisecond timestamps
        /// and for the seconds compared by CheckBounds on dates.
        /// </summary>
        private static readonly long TICKS_1_1_1970;

        //Needed for contract with IEC-Code
        private Dictionary<IVisualisationDialogIEC, IDialogInterface> _dialogInterfaces = new Dictionary<IVisualisationDialogIEC, IDialogInterface>();

        /// <summary>
        /// Ticks per second (one tick is 100 ns); CheckBounds divides date ticks by it to get
        /// seconds.
        /// </summary>
        private static long _100NANO_INTERVALS_PER_SECOND = 10000000;
        /// <summary>
        /// Holds 10000, which is the number of ticks in one millisecond; CheckBounds divides
        /// TimeOfDay ticks by it, so 12:00 (432000000000 ticks) becomes 43200000.
        /// </summary>
        private static long _100NANO_INTERVALS_PER_MICROSECOND = 10000;

        /// <summary>
        /// Shared by every formatting method here, so a format string parsed once is reused on
        /// later calls.
        /// </summary>
        private PrintFCache _printf = new PrintFCache();
        #endregion

        #region Constructor

        /// <summary>
        /// Computes the null char and the 1970 epoch ticks once, before any instance method can use
        /// them.
        /// </summary>
        static RequiredExternalMethods()
        {
            NULL_CHAR = "\0";
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TICKS_1_1_1970 = dateTime.Ticks;
        }

        /// <summary>
        /// Leaves the online, message and language managers and the converter null and subscribes
        /// to no option events.
        /// </summary>
        public RequiredExternalMethods() { }

        /// <summary>
        /// Creates the language manager, builds the literal converter and subscribes to option
        /// changes; Dispose removes that subscription again.
        /// </summary>
        internal RequiredExternalMethods(IVisuOnlineManager onlineManager, IVisuMessageManager messageManager, Guid appGuid)
        {
            _onlineManager = onlineManager;
            _messageManager = messageManager;
            _languageManager = (ILanguageManager)ComponentManager.Singleton.CreateInstance(Guids.LanguageManager);
            // The application guid is passed on only if the manager supports ILanguageManager3 and
            // a non-empty guid was given.
            if (_languageManager is ILanguageManager3 && appGuid != Guid.Empty)
                ((ILanguageManager3)_languageManager).SetApplicationGuid(appGuid);
            // Must run before any literal conversion, since _converterToIEC is only assigned here
            // and in OnOptionChanged.
            AdaptGlobalDisplayMode();

            SystemInstances.OptionStorage.OptionChanged += OnOptionChanged;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Must be set before Visu_FctGetErrorTextConverted or the Array/Userdef error path in
        /// Visu_FctAnyToStringConverted runs, because both read VisualizationData from it.
        /// </summary>
        internal IGeneratedVisualizationInstance VisualizationInstance
        {
            get { return _visualizationInstance; }
            set { _visualizationInstance = value; }
        }
        #endregion

        #region Methods

        #region DynamicText
        /// <summary>
        /// Die Methode gibt die Übersetzung eines Textes einer Textliste zurück
        /// </summary>
        /// <param name="pstTextList">Name der Textliste aus der der Text herangezogen werden soll</param>
        /// <param name="pstTextIndex">ID oder Index des Textes in der Textliste</param>
        /// <returns>Übersetzter Text</returns>
        public string DynamicTextGetTextW(char[] pstTextList, char[] pstTextIndex)
        {
            // Both arguments are cut at their first null char, so trailing buffer content is not
            // part of the lookup key.
            string stTextList = ToString(pstTextList);
            string stTextIndex = ToString(pstTextIndex);

            string stTranslatedText = _languageManager.GetText(stTextList, stTextIndex);
            return ToIecString(stTranslatedText);
        }

        /// <summary>
        /// Die Methode gibt denTextes für die angegebene Textlist und Textindex zurück, der in der Default-Sprache der Laufzeit angezeigt wird.
        /// </summary>
        /// <param name="pstTextList">Name der Textliste</param>
        /// <param name="pstTextIndex">ID oder Index des Textes in der Textliste</param>
        /// <returns>Text für die angegebene Textlist und Textindex, der in der Default-Sprache der Laufzeit angezeigt wird</returns>
        public string DynamicTextGetDefaultTextW(char[] pstTextList, char[] pstTextIndex)
        {
            string stTextList = ToString(pstTextList);
            string stTextIndex = ToString(pstTextIndex);
            
            string stDefaultTranslatedText = _languageManager.GetDefaultText(stTextList, stTextIndex);
            return ToIecString(stDefaultTranslatedText);
        }

        public bool DynamicTextChangeLanguage(string stLanguage)
        {
            // Round-trips through a char array only to cut the name at the first null char; the
            // method reports true whatever SetLanguage does.
            stLanguage = ToString(stLanguage.ToCharArray());
            _languageManager.SetLanguage(stLanguage);
            return true;
        }

        #endregion

        #region Onlinevalues / Literals
        /// <summary>
        /// True only when the value is a string and the variable is an IVisuOnlineVariableVarRef2
        /// whose type class is Enum; non-string values and other variable kinds give false.
        /// </summary>
        public bool IsEnumOnlineValue(IVisuOnlineVariable onlVar, object value)
        {
            if (!(value is string))
                return false;

            VisuGenerated.IVisuOnlineVariableVarRef2 varRef = onlVar as IVisuOnlineVariableVarRef2;
            return varRef != null && varRef.Type != null && varRef.Type.Class == TypeClass.Enum;
        }
        
        /// <summary>
        /// Reads the value as double and converts it to a 64-bit integer; Convert.ToInt64 rounds to
        /// the nearest integer, and out-of-range values throw OverflowException, which is turned
        /// into 0.
        /// </summary>
        public object GetEnumNumericValue(IVisuOnlineVariable onlVar, IGlobalContext globalContext)
        {
            System.Diagnostics.Debug.Assert(onlVar != null, "onlVar != null");
            try
            {
                double dValue = onlVar.GetValueAsDouble(globalContext);
                return Convert.ToInt64(dValue); //Note: System.Int64 is the same type as the elementary IEC type MIN_INT and is therefore most universal
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns just a null char when the variable is null or bad. Otherwise the value is
        /// prepared to suit the format before PrintFCache formats it.
        /// </summary>
        public char[] Visu_FctPrintfForVisuStringConverted(char[] pFormat, IVisuOnlineVariable pVariable, IGlobalContext globalContext)
        {
            string result = string.Empty;
            string stFormatString = new string(pFormat);
            if (pVariable != null && pVariable.IsGood(globalContext))    // no output if variable is bad
            {
                object value = pVariable.GetValue(globalContext);
                bool bIsEnumOnlineValue = IsEnumOnlineValue(pVariable, value);
                // Matches "%s" and "%S" alike. A string conversion gets text: enum strings become
                // literal text, other strings pass unchanged, and non-strings go through
                // Visu_FctAnyToStringConverted. Without %s, only enum values are changed, into
                // their numbers.
                if (stFormatString.IndexOf("%s", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    //convert string variables and math expressions to string for processing
                    if (value is string)
                    {
                        if (bIsEnumOnlineValue)
                            value = _converterToIEC.GetLiteralText(value, TypeClass.Enum);
                    }
                    else
                        value = Visu_FctAnyToStringConverted(pVariable, globalContext);
                }
                else if (bIsEnumOnlineValue)
                    value = GetEnumNumericValue(pVariable, globalContext);
                result = _printf.PrintF(stFormatString, value);
            }
            return ToIecCharArray(result);
        }

        /// <summary>
        /// Returns the context's edit box failed value unless the text parses to a literal of the
        /// variable's type, passes the bounds check and is written. Only then is the success value
        /// returned.
        /// </summary>
        public short Visu_FctWriteValueIfValidConverted(string pstToWrite, IVisuOnlineVariable pVariable, IVisu_InputChecks pChecks, IGlobalContext globalContext)
        {
            IVisuGlobalContextAccess gca = globalContext as IVisuGlobalContextAccess;
            if (gca == null)
            {
                // The failure codes come from this context, so without it there is nothing
                // meaningful to return.
                throw new IntegratedVisuInputActionException("Visu_FctWriteValueIfValidConverted: Passed IGlobalContext is no IGlobalContextAccess");
            }
            short siRetVal = gca.GetEditboxFailedValue();
            // Called before the IsGood check, so a variable that is not an
            // IVisuOnlineVariableVarRef throws even when it is bad.
            IVisuOnlineVariableVarRef gcacs = GetAsIVisuOnlineVariableVarRef(pVariable);

            if (pVariable.IsGood(globalContext))        // no write if variable is bad
            {
                try
                {
                    TypeClass expectedType = TypeClass.None;
                    // Without type information the expected type cannot be determined, so the
                    // failed value is returned and nothing is written.
                    if (gcacs.Type == null)
                        return siRetVal;
                    expectedType = gcacs.Type.DeRefType.Class;
                    
                    ILanguageModelManager3 lmm3 = SystemInstances.LanguageModelMgr as ILanguageModelManager3;
                    if (lmm3 == null)
                    {
                        throw new IntegratedVisuInputActionException("Visu_FctWriteValueIfValidConverted: Got no ILanguageModelManager3 instance");
                    }
                    ITypeInfo ti = lmm3.TypeInfo;

                    object valueToWrite = null;
                    bool bIsEnum = false;

                    // For BOOL targets the digits "1" and "0" are rewritten to TRUE and FALSE so
                    // the scanner sees boolean tokens; other text is left for the scanner.
                    if (expectedType == TypeClass.Bool)
                    {
                        if (pstToWrite == "1" || pstToWrite == "0")
                        {
                            if (pstToWrite == "1")
                                pstToWrite = "TRUE";
                            else
                                pstToWrite = "FALSE";
                        }
                    }
                    
                    // String targets skip scanning and CheckBounds compares only their length.
                    if (ti.IsString(expectedType))    // special handling for strings: take expression text as-is, do not parse/interpret it
                        valueToWrite = pstToWrite;
                    else
                    {
                        IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(pstToWrite, false, false, false, false);

                        IToken token1 = null;
                        IToken token2 = null;

                        string stPreSigns = string.Empty;

                        TokenType type = scanner.GetNext(out token1);

                        // if target type is signed, skip 'negation' or 'plus' operator token:
                        // this is necessary to correctly read tokens after the sign
                        if (ti.IsSigned(expectedType) && type == TokenType.Operator)
                        {
                            stPreSigns = scanner.GetTokenText(token1);
                            type = scanner.GetNext(out token1);
                        }

                        // Enum input is written as the raw text and later skips CheckBounds, since
                        // bIsEnum short-circuits that check.
                        if (expectedType == TypeClass.Enum && type == TokenType.Enums)      // probably data source literal input -> need to expect ENUMS token
                        {
                            valueToWrite = pstToWrite;                                      // take expression text as-is, do not parse/interpret it
                            bIsEnum = true;
                        }
                        else
                        {
                            TokenType type2 = scanner.GetNext(out token2);

                            // Input such as "5 6" has a second token that is not EOF, so
                            // valueToWrite stays null and nothing is written.
                            if (TokenType.EOF == type2)    // after scanned value token, EOF must follow (if contrary, it is no clear literal expression; checking forbids invalid values at runtime)
                            {
                                // RetrieveObject returns null when the token kind does not fit the
                                // expected type or overflowed, which also blocks the write.
                                valueToWrite = RetrieveObject(scanner, token1, expectedType, ti);
                                // if any sign(s) was evaluated produce the output in SignedValue with preceding signs
                                if (!string.IsNullOrEmpty(stPreSigns))
                                    valueToWrite = stPreSigns + valueToWrite.ToString();
                            }
                        }
                    }

                    // Enum values are written without a range check; all other values must pass
                    // CheckBounds.
                    if (valueToWrite != null && (bIsEnum || CheckBounds(valueToWrite, pChecks, expectedType, ti, globalContext)))
                    {
                        pVariable.WriteValue(valueToWrite, globalContext);
                        siRetVal = gca.GetEditboxSuccessValue();
                    }
                }
                catch(IntegratedVisuInputActionException)
                {
                    //Solve this special exception here and don't wrap it again
                    throw;
                }
                catch
                { 
                    //Don't do anything
                }
            }

            return siRetVal;
        }

        /// <summary>
        /// Returns "???" for a bad variable and the string itself for string values. Other values
        /// are rendered through the literal converter, so the text follows the current display
        /// mode.
        /// </summary>
        public string Visu_FctAnyToStringConverted(IVisuOnlineVariable pVariable, IGlobalContext globalContext)
        {
            string stRetVal = "???";

            if (pVariable.IsGood(globalContext))
            {
                try
                {
                    object value = pVariable.GetValue(globalContext);

                    if (value is string)
                        stRetVal = (string)value;
                    else
                    {
                        // Inside the try, so a variable that is not a VarRef ends in the catch
                        // below and returns "?? message ??" rather than throwing.
                        IVisuOnlineVariableVarRef geminiVariable = GetAsIVisuOnlineVariableVarRef(pVariable);

                        //Check the type and throw exception if it is an invalid class
                        if (geminiVariable.Type == null)
                        {
                            if (geminiVariable.InstancePath != null)
                                return Strings.InvalidPrintfExpression_Error + string.Format(": {0}", geminiVariable.InstancePath);
                            return Strings.InvalidPrintfExpression_Error;
                        }
                        TypeClass expressionClass = geminiVariable.Type.DeRefType.Class;
                        // Arrays and user-defined types have no single literal: the result is
                        // empty, an error is posted and, for visual elements, the element gets the
                        // matching error code.
                        if (expressionClass == TypeClass.Array || expressionClass == TypeClass.Userdef)
                        {
                            stRetVal = string.Empty;

                            string stErrorMessage = string.Format(Strings.InvalidVariableType_Error, geminiVariable.InstancePath);
                            _messageManager.AddError(stErrorMessage, 0);

                            //Set ErrorState in the View (if the Element is a visual element)
                            if (geminiVariable.OwningElement is IVisualElementIECGenericAccess)
                            {
                                IVisualElementIECGenericAccess owningElement = (IVisualElementIECGenericAccess)geminiVariable.OwningElement;
                                long errCode = _visualizationInstance.VisualizationData.GetErrorCode(stErrorMessage);
                                owningElement.SetErrorState(errCode);
                                
                            }
                            return stRetVal;
                        }

                        stRetVal = _converterToIEC.GetLiteralText(value, expressionClass);
                    }
                }
                catch (Exception ex)
                {
                    // Example: an exception with message "x" produces "?? x ??".
                    stRetVal = "?? " + ex.Message + " ??";
                }
            }  

            return stRetVal;
        }
        #endregion

        #region System-Time-Functions

        /// <summary>
        /// The timestamp is read as DateTime ticks counted from year 1 and converted to local time.
        /// 1600 is then added to the year, so ticks that give local year 424 are written as year
        /// 2024.
        /// </summary>
        public long SysTimeRtcConvertHighResToDate(LongWrapper pTimestamp, ISysTimeDate pDate)
        {
            long ts = pTimestamp.value;
            DateTime dt;

            // Out-of-range ticks leave pDate unchanged; the method returns 0 in both cases.
            if (DateTime.MinValue.Ticks <= ts && ts <= DateTime.MaxValue.Ticks)
            {
                dt = new DateTime(ts, DateTimeKind.Utc);
                dt = TimeZoneInfo.ConvertTimeFromUtc(dt, TimeZoneInfo.Local);
                pDate.Set_wyear(dt.Year + 1600);
                pDate.Set_wmonth(dt.Month);
                pDate.Set_wday(dt.Day);
                pDate.Set_whour(dt.Hour);
                pDate.Set_wminute(dt.Minute);
                pDate.Set_wsecond(dt.Second);
                pDate.Set_wmilliseconds(dt.Millisecond);
            }

            return 0;
        }

        /// <summary>
        /// Takes milliseconds since 1970 UTC. Example: 86400000 times 10000 is 864000000000 ticks;
        /// plus the epoch this is 1970-01-02 00:00 UTC, which is then written in local time.
        /// </summary>
        public long VisuFctConvertHighResToDate(long liTimestamp, ISysTimeDate pDate)
        {
            liTimestamp *= 10000;
            liTimestamp += TICKS_1_1_1970;
            DateTime dt;

            // Very large or negative inputs fall outside DateTime's range, so pDate is left
            // untouched; the result is 0 either way.
            if (DateTime.MinValue.Ticks <= liTimestamp && liTimestamp <= DateTime.MaxValue.Ticks)
            {
                dt = new DateTime(liTimestamp, DateTimeKind.Utc);
                dt = TimeZoneInfo.ConvertTimeFromUtc(dt, TimeZoneInfo.Local);
                pDate.Set_wyear(dt.Year);
                pDate.Set_wmonth(dt.Month);
                pDate.Set_wday(dt.Day);
                pDate.Set_whour(dt.Hour);
                pDate.Set_wminute(dt.Minute);
                pDate.Set_wsecond(dt.Second);
                pDate.Set_wmilliseconds(dt.Millisecond);
            }

            return 0;
        }

        /// <summary>
        /// Inverse of VisuFctConvertHighResToDate: the fields are read as local time, converted to
        /// UTC and returned as milliseconds since 1970. Invalid fields make the DateTime
        /// constructor throw.
        /// </summary>
        public long VisuFctConvertDateToHighRes(ISysTimeDate3 pDate)
        {
            DateTime dt = new DateTime(pDate.Get_wyear(), pDate.Get_wmonth(), pDate.Get_wday(), pDate.Get_whour(), pDate.Get_wminute(), pDate.Get_wsecond(), pDate.Get_wmilliseconds(), DateTimeKind.Local);
            dt = TimeZoneInfo.ConvertTimeToUtc(dt);

            long timestamp = dt.Ticks;
            timestamp -= TICKS_1_1_1970;
            // Integer division drops any sub-millisecond ticks left over from the conversion.
            timestamp /= 10000;

            return timestamp;
        }
        #endregion

        /// <summary>
        /// Counts only rows whose ID parses as an int: IDs "1", "abc" and "3" give 2. The sorted
        /// IDs are also cached under this name, so a later GetUsedTextids call for the same list
        /// reuses them.
        /// </summary>
        public short GetNumberOfEntriesOfTextlist(string stTextlistName)
        {
            short siNumberOfEntries = 0;
            ITextListObject2 textListObject = GetTextlistObject(stTextlistName);
            // If the list is not found, the cache stays as it was and 0 is returned.
            if (textListObject != null)
            {
                _idList = new List<int>();
                _idListName = stTextlistName;
                for (int i = 0; i < textListObject.Count; i++)
                {
                    ITextListRow row = textListObject.GetTextListRowAt(i);
                    int iResult;
                    if (!String.IsNullOrEmpty(row.ID) && Int32.TryParse(row.ID, out iResult))
                    {
                            _idList.Add(iResult);
                    }
                }
                _idList.Sort();
                // The count is cast to short, so more than 32767 numeric IDs would wrap.
                siNumberOfEntries = (short)_idList.Count;
            }
            return siNumberOfEntries;
        }

        public int[] GetUsedTextids(string stTextlistName)
        {
            // Once _idList exists for stTextlistName, it is returned as it stands. It is rebuilt
            // when another list is requested, and GetNumberOfEntriesOfTextlist rebuilds it as
            // well.
            if (_idList == null || _idListName != stTextlistName)
            {
                _idList = new List<int>();
                _idListName = stTextlistName;
                // An unknown list name leaves an empty cached list under that name, so later calls
                // return an empty array without searching again.
                ITextListObject2 textListObject = GetTextlistObject(stTextlistName);
                if (textListObject != null)
                {
                    for (int i = 0; i < textListObject.Count; i++)
                    {
                        ITextListRow row = textListObject.GetTextListRowAt(i);
                        int iResult;
                        if (!String.IsNullOrEmpty(row.ID) && Int32.TryParse(row.ID, out iResult))
                        {
                            _idList.Add(iResult);
                        }
                    }
                    _idList.Sort();
                }
            }
            // Returns a copy, so callers cannot change the cached list.
            int[] uiIDs = _idList.ToArray();
            return uiIDs;
        }

        /// <summary>
        /// Searches every text list of the primary project by name. The loop does not stop at a
        /// match, so if several share the name the last one read wins; null means none matched.
        /// </summary>
        private ITextListObject2 GetTextlistObject(string stTextlistName)
        {
            ITextListObject2 textListObject = null;

            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            IEnumerable<IMetaObjectStub> stubs = Utilities.FindObjectsByType(projectHandle, typeof(ITextListObject2));
            foreach (IMetaObjectStub stub in stubs)
            {
                if (stub.Name == stTextlistName)
                {
                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid);
                    textListObject = metaObject.Object as ITextListObject2;
                }
            }
            return textListObject;
        }

        /// <summary>
        /// Formats one REAL value; the result carries a trailing null char.
        /// </summary>
        public char[] Visu_FctBufferPrintfRealConverted(char[] pstFormat, float rVar)
        {
            string stFormatString = new string(pstFormat);
            return ToIecCharArray(_printf.PrintF(stFormatString, rVar));
        }

        #region getValueAsBoolean
        /// <summary>
        /// Creates the corresponding c# object for an object of type itemType.
        /// e.g.: if type is BOOL then a boolean is returned
        /// e.g.: if type is DINT then a ulong is returned
        /// e.g.: if type is LREAL then a double is returned
        /// e.g.: if type is TIME then a uint is returned
        /// e.g.: if type is LTIME then a ulong is returned
        /// etc.
        /// </summary>
        /// <param name="scanner">the token scanner</param>
        /// <param name="token">the token to be used for retrieving the object</param>
        /// <param name="expectedType">the expected type of object to be created</param>
        /// <param name="typeInfo">Type information used to classify the expected type</param>
        private object RetrieveObject(IScanner scanner, IToken token, TypeClass expectedType, ITypeInfo typeInfo)
        {
            object value = null;
            DateTime dt = DateTime.MinValue;
            Operator op = Operator.None;
            bool bTokenHasOverflow = false;

            switch (token.Type)
            {
                case TokenType.Bool:
                    {
                        if (typeInfo.IsBoolean(expectedType))
                            value = scanner.GetBoolean(token);

                        break;
                    }

                case TokenType.Date:
                    {
                        if (TypeClass.Date == expectedType)
                        {
                            scanner.GetDate(token, out dt, out bTokenHasOverflow);
                            value = dt;
                        }
                        break;
                    }

                case TokenType.DateAndTime:
                    {
                        if (TypeClass.DateAndTime == expectedType)
                        {
                            scanner.GetDateAndTime(token, out dt, out bTokenHasOverflow);
                            value = dt;
                        }
                        break;
                    }

                case TokenType.Duration:
                    {
                        if (TypeClass.Time == expectedType)
                        {
                            uint duration = 0;
                            scanner.GetDuration(token, ref duration, ref bTokenHasOverflow);
                            value = duration;
                        }
                        break;
                    }

                case TokenType.LDuration:
                    {
                        if (TypeClass.LTime == expectedType)
                        {
                            ulong duration = 0;
                            scanner.GetLDuration(token, ref duration, ref bTokenHasOverflow);
                            value = duration;
                        }
                        break;
                    }

                // The integer is read before the type test, so an overflow is detected for any
                // target. The result is a ulong magnitude, or a double for REAL targets; the
                // negate flag is not used here.
                case TokenType.Integer:
                    ulong unsigned = 0;
                    bool negate = false;
                    scanner.GetInteger(token, out unsigned, out negate, out op, out bTokenHasOverflow);
                    if (typeInfo.IsInteger(expectedType))
                        value = unsigned;
                    else if(typeInfo.IsReal(expectedType))
                        value = (double)unsigned;

                    break;

                case TokenType.Real:
                    if (typeInfo.IsReal(expectedType))
                    {
                        double real = 0;
                        scanner.GetReal(token, ref real, ref op, ref bTokenHasOverflow);
                        value = real;
                    }
                    break;

                case TokenType.TimeOfDay:
                    {
                        if (TypeClass.TimeOfDay == expectedType)
                        {
                            scanner.GetTimeOfDay(token, out dt, out bTokenHasOverflow);
                            value = dt;
                        }
                        break;
                    }
            }
            // Overflow wins over any value already built, so "too large" literals are never
            // written.
            if (bTokenHasOverflow)
                return null;
            return value;
        }
        #endregion

        #region Helper-Functions

        /// <summary>
        /// Throws the special input exception rather than returning null, so callers can use the
        /// result without a null check.
        /// </summary>
        private IVisuOnlineVariableVarRef GetAsIVisuOnlineVariableVarRef(IVisuOnlineVariable pVariable)
        {
            IVisuOnlineVariableVarRef varRef = pVariable as IVisuOnlineVariableVarRef;
            if (varRef == null)
            {
                throw new IntegratedVisuInputActionException("GetAsIVisuOnlineVariableVarRef: Passed IVisuOnlineVariable is no IVisuOnlineVariableVarRef");
            }
            return varRef;
        }

        #region GetBorderValue
        /// <summary>
        /// Determines the minimum or maximum border value. If border is a variable the overlying value is used otherwise
        /// the border value set in current project.
        /// </summary>
        /// <param name="borderVariable">Name of the border variable or null</param>
        /// <param name="dDefault">default value of the border used if borderVariable is null</param>
        /// <returns>The minimum or maximum border value</returns>
        private double GetBorderValue(char[] borderVariable, double dDefault, IGlobalContext globalContext)
        {
            double dBorderValue = dDefault;
            if (borderVariable != null)
            {
                string variableName = new string(borderVariable);
                // Removes every null char, since the name arrives as a fixed-size IEC buffer.
                variableName = variableName.Replace(NULL_CHAR, string.Empty);
                IVisuOnlineVariable borderOnlVar = _onlineManager.RegisterVariable(null, variableName, globalContext);
                borderOnlVar.Resume(globalContext);
                dBorderValue = borderOnlVar.GetValueAsDouble(globalContext);
                borderOnlVar.Release(globalContext);
            }
            return dBorderValue;
        }
        #endregion

        #region CheckBounds
        /// <summary>
        /// Determines if passed object is in bounds provided access object.
        /// </summary>
        /// <param name="valueToWrite">the value to be checked</param>
        /// <param name="pChecks">Object containing minimum and maximum boundaries</param>
        /// <param name="globalContext">the global-context</param>
        /// <returns>True, if value is within bounds, false otherwise</returns>
        private bool CheckBounds(object valueToWrite, IVisu_InputChecks pChecks, TypeClass expectedType, ITypeInfo typeInfo, IGlobalContext globalContext)
        {
            bool bIsInBounds = true;
            double dMin = GetBorderValue(pChecks.Get_pmin(), double.MinValue, globalContext);
            double dMax = GetBorderValue(pChecks.Get_pmax(), double.MaxValue, globalContext);

            if (typeInfo.IsNumber(expectedType))
            {
                // Also accepts sign-prefixed strings such as "-5" built by the caller.
                double dVal = Convert.ToDouble(valueToWrite);
                bIsInBounds = dMin <= dVal && dVal <= dMax;
            }
            else if (typeInfo.IsString(expectedType))
            {
                string stVal = valueToWrite.ToString();
                int iLength = stVal.Length;
                bIsInBounds = dMin <= iLength && iLength <= dMax;
            }
            else if (TypeClass.Date == expectedType || TypeClass.DateAndTime == expectedType)
            {
                DateTime val = (DateTime)valueToWrite;
                // Example: 1970-01-02 gives 864000000000 ticks, which is 86400 seconds.
                long lTicks = val.Ticks - TICKS_1_1_1970;
                long lSeconds = lTicks / _100NANO_INTERVALS_PER_SECOND;
                bIsInBounds = dMin <= lSeconds && lSeconds <= dMax;
            }
            else if (TypeClass.Time == expectedType)
            {
                uint val = Convert.ToUInt32(valueToWrite);
                bIsInBounds = dMin <= val && val <= dMax;
            }
            else if (TypeClass.TimeOfDay == expectedType)
            {
                DateTime val = (DateTime)valueToWrite;
                // Uses the full tick count, so a date part in the value would add to the result.
                long lMicroSeconds = val.Ticks / _100NANO_INTERVALS_PER_MICROSECOND;
                bIsInBounds = dMin <= lMicroSeconds && lMicroSeconds <= dMax;
            }
            else if (TypeClass.LTime == expectedType)
            {
                ulong val = Convert.ToUInt64(valueToWrite);
                bIsInBounds = dMin <= val && val <= dMax;
            }

            return bIsInBounds;
        }
        #endregion

        #region ToStringConversion

        /// <summary>
        /// Converts a Iec string in a CS-string
        /// Returns a string where the content of the first beginning with the initial character to 
        /// and not including the first \0 char or the string ends ('String'.Length).
        /// </summary>
        /// <param name="iecCharArray">The IEC-Character-Array which should be converted in ..</param>
        /// <returns>.. a CS-String</returns>
        private string ToString(char[] iecCharArray)
        {
            // Goto the first null char and take the chars, from the beginning to get the string
            int iEndIndex = 0;
            int iStringLength = iecCharArray.Length;
            for (iEndIndex = 0; iEndIndex < iStringLength; iEndIndex++)
            {
                if (iecCharArray[iEndIndex] == 0)
                    break;
            }

            // Example: {'a','b','\0','x'} gives "ab"; an array with no null char is taken whole.
            return new string(iecCharArray, 0, iEndIndex);
        }


        private string ToIecString(string stString)
        {
            // Appends one null char unless one is already last: "abc" becomes "abc\0", while
            // "abc\0" is returned unchanged.
            if (!stString.EndsWith(NULL_CHAR))
            {
                stString = stString + NULL_CHAR;
            }
            return stString;
        }

        private char[] ToIecCharArray(string stString)
        {
            stString = ToIecString(stString);
            return stString.ToCharArray();
        }
        #endregion
        #endregion

        #region Others
        /// <summary>
        /// Copies as much of the null-terminated result as fits into pResult and forces its last
        /// slot to null. It returns false when the formatted text, counting its null, did not fit.
        /// </summary>
        public bool Printf(char[] pResult, char[] pFormat, object pValue, long lTypeClass)
        {
            string stFormatString = ToString(pFormat);
            char[] formattedChars = ToIecCharArray(_printf.PrintF(stFormatString, pValue));
            Array.Copy(formattedChars, pResult, Math.Min(pResult.Length, formattedChars.Length));
            pResult[pResult.Length - 1] = (char)0;
            // Example: a 4-char buffer and the result "hello\0" give "hel\0" and false.
            return pResult.Length >= formattedChars.Length; // truncated if not enough space
        }

        /// <summary>
        /// Returns an empty string, never null, when the manager lacks ILanguageManager2 or reports
        /// no language.
        /// </summary>
        public string DynamicTextGetCurrentLanguage()
        {
            ILanguageManager2 lm2 = _languageManager as ILanguageManager2;
            string result = lm2 != null ? lm2.GetLanguage() : null;
            if (result == null)
                result = string.Empty;
                
            return result;
        }
        #endregion

        #endregion

        #region Options
        /// <summary>
        /// Only changes under the online options sub key matter: the converter is rebuilt with the
        /// new display mode and the invalidate flag is raised.
        /// </summary>
        private void OnOptionChanged(object sender, Core.Options.OptionEventArgs e)
        {
            if (e.OptionKey != null && e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY)
            {
                AdaptGlobalDisplayMode();
                _bInvalidateAll = true;
            }
        }

        private void AdaptGlobalDisplayMode()
        {
            // Replaces the converter used by every literal conversion in this class, so output
            // follows the current display mode.
            _converterToIEC = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, OnlineOptionsHelper.DisplayMode);
        }
        #endregion

        #region Interface implementation

        #region IRequiredExternalMethods2
        /// <summary>
        /// Hands out one DialogInterface per dialog, created on first request; repeated calls with
        /// the same dialog get the same instance for the life of this object.
        /// </summary>
        public PELTELOR.ElreVia.VisuGenerated.IDialogInterface Visu_FctGetDialogInterfaceConverted(IVisualisationDialogIEC dialog)
        {
            IDialogInterface dialogInterface = null;
            if (_dialogInterfaces.ContainsKey(dialog))
            {
                dialogInterface = _dialogInterfaces[dialog];
            }
            else
            {
                dialogInterface = new DialogInterface();
                _dialogInterfaces.Add(dialog, dialogInterface);
            }

            return dialogInterface;
        }
        #endregion

        #region IRequiredExternalMethods3
        /// <summary>
        /// Maps an error code back to the message stored in the visualization data,
        /// null-terminated.
        /// </summary>
        public char[] Visu_FctGetErrorTextConverted(long dwErrorCode)
        {
            Debug.Assert(_visualizationInstance != null);
            Debug.Assert(_visualizationInstance.VisualizationData != null);
            return ToIecCharArray(_visualizationInstance.VisualizationData.GetErrorMessage(dwErrorCode));
        }
        #endregion

        #region IRequiredExternalMethods
        /// <summary>
        /// Suppressing finalization means the option unsubscription runs once, here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _bDisposed = false;
        private bool _bInvalidateAll = false;
        /// <summary>
        /// Set when display-related options change and cleared only by ResetInvalidateAll, so the
        /// caller decides when the redraw has been handled.
        /// </summary>
        public bool HaveToInvalidateAll
        {
            get { return _bInvalidateAll; }
        }
        public void ResetInvalidateAll()
        {
            _bInvalidateAll = false;
        }
        
        /// <summary>
        /// Cache of the sorted numeric text IDs for the list named in _idListName; it is shared by
        /// GetNumberOfEntriesOfTextlist and GetUsedTextids.
        /// </summary>
        List<int> _idList;
        string _idListName;

        private void Dispose(bool bDisposing)
        {
            // The flag keeps a second Dispose, or the finalizer after an explicit Dispose, from
            // unsubscribing again.
            if (!_bDisposed)
            {
                SystemInstances.OptionStorage.OptionChanged -= OnOptionChanged;
                _bDisposed = true;
            }
        }

        // Use C# destructor syntax for finalization code.
        ~RequiredExternalMethods()
        {
            Dispose(false);
        }
        private IVisuOnlineManager _onlineManager;
        private IConverterToIEC _converterToIEC;
        private ILanguageManager _languageManager;
        private IVisuMessageManager _messageManager;
        private IGeneratedVisualizationInstance _visualizationInstance;
        #endregion

        #endregion
    }

    #region PrintFCache
    /// <summary>
    /// Caches one parsed PrintFImplementation per format string. When the cache already holds more
    /// than the maximum, it is cleared entirely before the new entry is added.
    /// </summary>
    internal class PrintFCache
    {
        #region Constructor
        /// <summary>
        /// With the default, a 50002nd distinct format triggers the clear, leaving only that format
        /// cached.
        /// </summary>
        const int DefaultMaxEntriesCount = 50000;

        public PrintFCache(int iMaxEntriesCount)
        {
            _iMaxEntriesCount = iMaxEntriesCount;
        }

        public PrintFCache()
            : this(DefaultMaxEntriesCount)
        {
            
        }
        #endregion

        #region Members
        int _iMaxEntriesCount;
        Dictionary<string, PrintFImplementation> _dictFormatString2Printf = new Dictionary<string, PrintFImplementation>();
        #endregion

        #region Methods
        public string PrintF(string stFormat, params object[] args)
        {
            PrintFImplementation printf = GetPrintf(stFormat);
            Debug.Assert(printf != null);
            return printf.Printf(args);
        }

        /// <summary>
        /// A hit skips parsing. The count check runs only on misses, so the dictionary can hold at
        /// most max plus one entries.
        /// </summary>
        private PrintFImplementation GetPrintf(string stFormat)
        {
            PrintFImplementation printf;
            if (_dictFormatString2Printf.TryGetValue(stFormat, out printf))
                return printf;

            // delete cache on buffer overflow
            if (_dictFormatString2Printf.Count > _iMaxEntriesCount)
            {
                _dictFormatString2Printf.Clear();
            }

            // A format string that cannot be parsed throws here and is not cached.
            printf = new PrintFImplementation(stFormat);
            _dictFormatString2Printf.Add(stFormat, printf);
            return printf;
        }
        #endregion
    }
    #endregion
}
