/*
 * Parses the values of specification entries from a token stream into typed .NET values. Each type
 * exposes Parse(args, out val), which returns true with the parsed value or false with val left at
 * null or a fixed default. Most types are reached through one shared static instance, built once
 * by a static field initializer. DTList<T>.ParseSeq is the shared routine for separated sequences:
 * the list, qualified-id, category-path and variable-path parsers each call it with their own end
 * test, separator and element parser. Variable paths are returned as a tree of VariableAccess,
 * IndexAccess and MemberAccess nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    #region Basic Types

    /// <summary>
    /// Parses an image reference written as a pool identifier, a '.' and an image identifier. The
    /// result is a pair of the two names.
    /// </summary>
    class DTImage : IDefTypeImage
    {
        #region Singleton stuff

        public static DTImage Instance
        {
            get { return s_inst; }
        }

        static DTImage s_inst = new DTImage();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_ImageId; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            string stPoolName;
            string stImageName;
            // The chain stops at the first helper that returns false, so the image name is read
            // only after the pool name and the dot have matched; then nothing may follow.
            if (!PH.ParseID(args, Strings.MSpec_Prod_ImagePoolName, out stPoolName) ||
                (!PH.ParseOP(args, ".")) ||
                (!PH.ParseID(args, Strings.MSpec_Prod_ImageId, out stImageName)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }

            // For input Pool.Img the value is the pair ("Pool", "Img").
            val = Fun.Pair(stPoolName, stImageName);
            return true;
        }

        #endregion

    }

    /// <summary>
    /// Parses a cardinality written as [min..max] or [min..inf]. The result is a pair of ints, and
    /// 0 in the second slot means "no upper bound".
    /// </summary>
    class DTCard : IDefType
    {
        #region Singleton stuff

        public static DTCard Instance
        {
            get { return s_inst; }
        }

        static DTCard s_inst = new DTCard();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_SlotCard; }
        }

        /// <summary>
        /// Checks a literal against an inclusive range [lMin, lMax]. Unsigned and signed literals
        /// are compared in their own number domain, so the unsigned value is never converted to
        /// long.
        /// </summary>
        private static bool IsInRange(IMTokenIntLit t,
                                      long lMin,
                                      long lMax)
        {
            if (!t.IsSigned)
            {
                // Negative lower bounds are clamped to 0, because an unsigned literal cannot be
                // below zero; for example lMin = -5 gives ulMin = 0.
                ulong ulMin = (ulong)Math.Max(0, lMin);
                // The upper bound becomes exclusive (lMax + 1), so lMax = 5 accepts 0..5 and
                // rejects 6. A negative lMax gives 0, so no unsigned literal passes.
                ulong ulMax = (ulong)((lMax >= 0) ? lMax + 1 : 0);
                return ((ulMin <= t.UnsignedValue) &&
                        (t.UnsignedValue < ulMax));
            }
            else
            {
                // Signed literals are compared directly against both inclusive bounds.
                return ((lMin <= t.SignedValue) &&
                        (t.SignedValue <= lMax));
            }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenIntLit tMin;
            if ((!PH.ParseOP(args, "[")) ||
                (!PH.ParseIntLit(args, out tMin)) ||
                (!PH.ParseOP(args, "..")))
            {
                val = null;
                return false;
            }

            // The minimum must fit in a non-negative int, so the narrowing casts below cannot lose
            // bits.
            if (!IsInRange(tMin, 0, 0x7fffffff))
            {
                PH.Error(args, Strings.MSpec_Err_MinCardOutOfRange, tMin);
                val = null;
                return false;
            }
            // Only the field that matches the literal's signedness is read; the range check above
            // guarantees it fits in an int.
            int iMin = (tMin.IsSigned) ? (int)tMin.SignedValue : (int)tMin.UnsignedValue;

            // After "..", a literal selects the numeric upper-bound form; any other token must be
            // the identifier inf.
            if (PH.PeekTokenByType(args, EMTokenType.Literal))
            {
                // Now we're sure to read a '[' + <int> + '..' + <int> + ']' construct.
                IMTokenIntLit tMax;
                if (!PH.ParseIntLit(args, out tMax) ||
                    !PH.ParseOP(args, "]") ||
                    !PH.ParseEOI(args))
                {
                    val = null;
                    return false;
                }

                // The maximum must be at least the minimum and at least 1. So [2..1] and [0..0]
                // are rejected, while [0..1] and [3..3] are accepted. This also keeps 0 free to
                // mean "unbounded" in the result.
                if (!IsInRange(tMax, Math.Max(iMin, 1), 0x7fffffff))
                {
                    PH.Error(args, Strings.MSpec_Err_MaxCardOutOfRange, tMax);
                    val = null;
                    return false;
                }

                int iMax = (tMax.IsSigned) ? (int)tMax.SignedValue : (int)tMax.UnsignedValue;

                // For [2..5] the value is the pair (2, 5).
                val = Fun.Pair(iMin, iMax);
                return true;
            }
            else
            {
                // Now we're sure to read a '[' + <int> + '..' + 'inf' + ']' construct.
                IMTokenId tInf;
                // inf is matched by name without regard to case, so INF and Inf are accepted too.
                if (!PH.ParseToken<IMTokenId>(args, "inf",
                                              (IMToken t) => ((t.TokenType == EMTokenType.Identifier) &&
                                                              (GenH.StrEqCI("inf", ((IMTokenId)t).Name)))
                                             , out tInf) ||
                    !PH.ParseOP(args, "]") ||
                    !PH.ParseEOI(args))
                {
                    val = null;
                    return false;
                }
                // For [3..inf] the value is (3, 0). The 0 cannot be mistaken for a real maximum,
                // because an explicit maximum is always at least 1.
                val = Fun.Pair(iMin, 0);
                return true;
            }
        }

        #endregion

    }

    /// <summary>
    /// Parses a single string literal with nothing after it; the result is the literal's value as a
    /// string.
    /// </summary>
    class DTStringLit : IDefType
    {
        #region Singleton stuff

        public static DTStringLit Instance
        {
            get { return s_inst; }
        }

        static DTStringLit s_inst = new DTStringLit();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_StringLit; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenLit t;
            if ((!PH.ParseStringLit(args, out t)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }
            val = (string)t.Value;
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Parses a flag combination of standard-task options into EModuleStandardTaskFlags. The flag
    /// names come from a dictionary built once per instance.
    /// </summary>
    class DTStdTaskFlags : IDefTypeFlag
    {
        #region Singleton stuff

        public static DTStdTaskFlags Instance
        {
            get { return s_inst; }
        }

        static DTStdTaskFlags s_inst = new DTStdTaskFlags();

        #endregion

        public DTStdTaskFlags()
        {
            // The keys are the accepted flag names, which Flags also exposes. NONE maps to 0, so
            // it adds no bit to a combination.
            m_flags
                = TypeH.CreateDict<ulong>(
                      Fun.Pair("NONE", 0UL),
                      Fun.Pair("CREATE_IF_MISSING", (ulong)EModuleStandardTaskFlags.CreateIfMissing),
                      Fun.Pair("READONLY", (ulong)EModuleStandardTaskFlags.ReadOnly),
                      Fun.Pair("UPDATE_IOS", (ulong)EModuleStandardTaskFlags.UpdateIOImages)
                      );
        }

        private IDictionary<string, ulong> m_flags;

        #region IDefType members

        public IEnumerable<string> Flags
        {
            get { return m_flags.Keys; }
        }

        public string DisplayName
        {
            get { return Strings.MSpec_Type_StdTaskFlags; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            ulong ulVal;
            if (PH.ParseFlags(args, m_flags, out ulVal) &&
                (PH.ParseEOI(args)))
            {
                // The combined flag bits are narrowed through int before they become the enum, so
                // only the low 32 bits carry over.
                val = (EModuleStandardTaskFlags)(int)ulVal;
                return true;
            }
            // On failure the value is None rather than null, so callers that unbox the result
            // still get a valid enum.
            val = EModuleStandardTaskFlags.None;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Parses a flag combination of custom-task options into EModuleCustomTaskFlags. It works the
    /// same way as DTStdTaskFlags, with a different name table.
    /// </summary>
    class DTCustomTaskFlags : IDefTypeFlag
    {
        #region Singleton stuff

        public static DTCustomTaskFlags Instance
        {
            get { return s_inst; }
        }

        static DTCustomTaskFlags s_inst = new DTCustomTaskFlags();

        #endregion

        public DTCustomTaskFlags()
        {
            m_flags
                = TypeH.CreateDict<ulong>(
                      Fun.Pair("NONE", 0UL),
                      Fun.Pair("SHARED", (ulong)EModuleCustomTaskFlags.Shared),
                      Fun.Pair("UPDATE_IOS", (ulong)EModuleCustomTaskFlags.UpdateIOImages)
                      );
        }

        private IDictionary<string, ulong> m_flags;

        #region IDefType members

        public IEnumerable<string> Flags
        {
            get { return m_flags.Keys; }
        }

        public string DisplayName
        {
            get { return Strings.MSpec_Type_CustomTaskFlags; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            ulong ulVal;
            if (PH.ParseFlags(args, m_flags, out ulVal) &&
                (PH.ParseEOI(args)))
            {
                // The flag bits pass through int before the enum cast, as in DTStdTaskFlags.
                val = (EModuleCustomTaskFlags)(int)ulVal;
                return true;
            }
            val = EModuleCustomTaskFlags.None;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Parses exactly one identifier; the result is its name.
    /// </summary>
    class DTId : IDefType
    {
        #region Singleton stuff

        public static DTId Instance
        {
            get { return s_inst; }
        }

        static DTId s_inst = new DTId();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_Id; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenId t;
            if ((!PH.ParseID(args, Strings.MSpec_Type_Id, out t)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }
            val = t.Name;
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Parses either one identifier or nothing at all. An empty value gives the empty string, never
    /// null.
    /// </summary>
    class DTIdOrNothing : IDefType
    {
        #region Singleton stuff

        public static DTIdOrNothing Instance
        {
            get { return s_inst; }
        }

        static DTIdOrNothing s_inst = new DTIdOrNothing();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_IdOrNothing; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenId t;
            if ((!PH.ParsePossiblyEmptyToken<IMTokenId>(
                     args, Strings.MSpec_Type_IdOrNothing,
                     (IMToken tIgn) => tIgn.TokenType == EMTokenType.Identifier,
                     out t)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }
            // A null token here means the value was empty, which counts as success and yields "".
            val = (t != null) ? t.Name : "";
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Parses a qualified identifier: identifiers separated by '.', up to the end of the input. The
    /// result is a DPath.
    /// </summary>
    class DTQId : IDefType
    {
        #region Singleton stuff

        public static DTQId Instance
        {
            get { return s_inst; }
        }

        static DTQId s_inst = new DTQId();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_QId; }
        }

        /// <summary>
        /// Separator callback for ParseSeq.
        /// </summary>
        private static bool ParseSep(IParserArgs args)
        {
            return PH.ParseOP(args, ".");
        }

        /// <summary>
        /// Element callback for ParseSeq. It returns null when no identifier can be read, and
        /// ParseSeq treats that null as failure.
        /// </summary>
        private static string ParseID(IParserArgs args)
        {
            IMTokenId _3;
            if (PH.ParseID(args, Strings.MSpec_Type_Id, out _3))
                return _3.Name;
            return null;
        }

        public bool Parse(IParserArgs args, out object val)
        {
            DPath _;
            bool ret = ParseQId(args, out _);
            val = _;
            return ret;
        }

        /// <summary>
        /// If the end test succeeds at once, ParseSeq gives an empty list, so the result is a DPath
        /// with no parts and the call still succeeds.
        /// </summary>
        private static bool ParseQId(IParserArgs args, out DPath qid)
        {
            List<string> ls;
            if (DTList<string>.ParseSeq(args, PH.IsEOI, ParseSep, ParseID, out ls))
            {
                qid = new DPath(ls);
                return true;
            }
            qid = null;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Parses a category path: string literals separated by '|', up to the end of the input. For
    /// 'A' | 'B' the result is a DPath of "A" and "B".
    /// </summary>
    class DTCategoryPath : IDefType
    {
        #region Singleton stuff

        public static DTCategoryPath Instance
        {
            get { return s_inst; }
        }

        static DTCategoryPath s_inst = new DTCategoryPath();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_CategoryPath; }
        }

        private static bool ParseSep(IParserArgs args)
        {
            return PH.ParseOP(args, "|");
        }

        /// <summary>
        /// Returns null when the next token is not a string literal, which makes ParseSeq fail.
        /// </summary>
        private static string ParseStringLit(IParserArgs args)
        {
            IMTokenLit _2;
            if (PH.ParseStringLit(args, out _2))
                return (string)_2.Value;
            return null;
        }

        public bool Parse(IParserArgs args, out object val)
        {
            List<string> ls;
            if (DTList<string>.ParseSeq(args, PH.IsEOI, ParseSep, ParseStringLit, out ls))
            {
                val = new DPath(ls);
                return true;
            }
            else
            {
                val = null;
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Parses a constant value as text. A leading '-' marks a negative numeric literal, a leading
    /// identifier marks an enum constant given as a qualified name, and any other token must be a
    /// literal. The result is always a string: the literal's text or the enum name.
    /// </summary>
    class DTLiteral : IDefType
    {
        #region Singleton stuff

        public static DTLiteral Instance
        {
            get { return s_inst; }
        }

        static DTLiteral s_inst = new DTLiteral();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_Lit; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            // The optional minus sign for numeric constants
            bool bNeg = false;

            // The parsed literal, or null
            IMTokenLit tLit = null;

            // The parsed enum value or null
            string stEnumVal = null;

            // Each branch leaves its own result variable null on failure. The checks after the
            // branches then decide success from which variable is set.
            if (PH.PeekOP(args, "-"))
            {
                args.Tokens.Peek();
                args.Tokens.Consume();
                // Only an untyped numeric literal may follow the minus sign, and bNeg is set only
                // when the whole remainder has matched.
                if ((!PH.ParseUntypedNumericLit(args, out tLit)) ||
                    (!PH.ParseEOI(args)))
                {
                    tLit = null;
                }
                else
                    bNeg = true;
            }
            else if (PH.PeekTokenByType(args, EMTokenType.Identifier))
            {
                // A qualified name is accepted as an enum constant, so both E.Val and Val are
                // possible.
                if ((!PH.ParseQId(args, "Enum constant", out stEnumVal)) ||
                    (!PH.ParseEOI(args)))
                {
                    stEnumVal = null;
                }
            }
            else
            {
                if ((!PH.ParseLit(args, out tLit)) ||
                    (!PH.ParseEOI(args)))
                {
                    tLit = null;
                }
            }
            // The literal keeps its source text (LitValue) instead of a converted value. For input
            // -5 the value is "-" + "5" = "-5".
            if (tLit != null)
            {
                string stLit = tLit.LitValue;
                val = (bNeg) ? ("-" + stLit) : stLit;
                return true;
            }
            else if (stEnumVal != null)
            {
                val = stEnumVal;
                return true;
            }
            else
            {
                // Neither branch produced a value, so the parse fails with null.
                val = null;
                return false;
            }
        }

        private static object Negate(IParserArgs args, IMTokenOp tOp, IMTokenLit tNLit)
        {
            if (tNLit is IMTokenIntLit)
            {
                IMTokenIntLit il = (IMTokenIntLit)tNLit;
                ulong ulValPos = il.UnsignedValue;
                if (ulValPos > 0x8000000000000000U)
                {
                    PH.Error(args, Strings.Err_MSpec_OverflowInIntLit, PH.RangePos(tOp, tNLit));
                    return null;
                }
                else if (ulValPos == 0x8000000000000000U)
                {
                    return (long)long.MinValue;
                }
                else
                {
                    return (long)-(long)ulValPos;
                }
            }
            else
            {
                return -(double)tNLit.Value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Parses a boolean flag. A bare flag with no value means true; otherwise a TRUE or FALSE
    /// literal is required.
    /// </summary>
    class DTBoolFlag : IDefTypeFlag
    {
        #region Singleton stuff

        public static DTBoolFlag Instance
        {
            get { return s_inst; }
        }

        static DTBoolFlag s_inst = new DTBoolFlag();

        #endregion

        #region IDefTypeFlag Member

        public IEnumerable<string> Flags
        {
            // Flags returns a new list on each call, so callers cannot change a shared copy.
            get { return new List<string>(Fun.Tuple("TRUE", "FALSE")); }
        }

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_Boolean; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            // An empty value counts as true. Any remaining token at this point is consumed, so the
            // caller sees the input as used up.
            if (PH.IsEOI(args))
            {
                if (args.Tokens.HasToken)
                    args.Tokens.Consume();
                val = true;
                return true;
            }

            IMTokenLit t;
            // Only a literal whose type class is BOOL is accepted; the result is that token's own
            // value.
            if (PH.ParseToken<IMTokenLit>(args, Strings.MSPec_Prod_TrueOrFalse,
                                          (tIgn) => ((tIgn.TokenType == EMTokenType.Literal) &&
                                           ((TypeClass)((IMTokenLit)tIgn).Class == TypeClass.BOOL)),
                                          out t))
            {
                val = t.Value;
                return true;
            }
            else
            {
                // On failure the value is false rather than null.
                val = false;
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// A list type whose elements are parsed by a supplied callback. Because T is a reference type,
    /// an element parser signals failure by returning null. The static ParseSeq also serves the
    /// other sequence parsers in this file.
    /// </summary>
    class DTList<T> : IDefType where T : class
    {
        #region Constructor

        /// <summary>
        /// The display name and element parser are fixed per instance; the derived list types pass
        /// their own through the base constructor.
        /// </summary>
        public DTList(string stDisplayName,
                      Fun1<IParserArgs, T> parseElem)
        {
            m_stDisplayName = stDisplayName;
            m_parseElem = parseElem;
        }

        #endregion

        #region Members

        private string m_stDisplayName;
        private Fun1<IParserArgs, T> m_parseElem;

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return m_stDisplayName; }
        }

        /// <summary>
        /// Requires '[' then zero or more comma-separated elements, then ']' and the end of input.
        /// For [a, b] the value is a List of "a" and "b", and for [] it is an empty list.
        /// </summary>
        public bool Parse(IParserArgs args, out object val)
        {
            List<T> ls;
            if (PH.ParseOP(args, "[") &&
                ParseSeq(args, PeekEnd, ParseSep, m_parseElem, out ls) &&
                PH.ParseOP(args, "]") &&
                PH.ParseEOI(args))
            {
                val = ls;
                return true;
            }
            val = null;
            return false;
        }

        #endregion

        #region Parsing Procedures

        /// <summary>
        /// End test for ParseSeq. It only peeks at ']', so Parse can still consume the bracket
        /// afterwards.
        /// </summary>
        static bool PeekEnd(IParserArgs args)
        {
            return PH.PeekOP(args, "]");
        }

        static bool ParseSep(IParserArgs args)
        {
            return PH.ParseOP(args, ",");
        }

        /// <summary>
        /// Reads elements until peekEnd holds, with parseSep required between elements. It never
        /// consumes the end marker itself. On success elems is a non-null list, possibly empty; on
        /// failure elems is null and false is returned.
        /// </summary>
        public static bool ParseSeq(IParserArgs args,
                                    Fun1<IParserArgs, bool> peekEnd,
                                    Fun1<IParserArgs, bool> parseSep,
                                    Fun1<IParserArgs, T> parseElem,
                                    out List<T> elems)
        {
            // If the end is seen before any element, the result is an empty list, so empty input
            // is valid for every caller.
            if (peekEnd(args))
            {
                elems = new List<T>();
                return true;
            }
            else
            {
                // First element
                var elem = parseElem(args);
                // A null from parseElem means the first element did not parse, and the whole
                // sequence fails.
                if (elem == null)
                {
                    elems = null;
                    return false;
                }
                elems = new List<T>();
                elems.Add(elem);

                // Remaining elements
                while (!peekEnd(args))
                {
                    // A separator must come before each further element. A trailing separator
                    // fails: in "a, ]" the element parser meets ']' and returns null.
                    if ((!parseSep(args))
                        || (null == (elem = parseElem(args))))
                    {
                        elems = null;
                        return false;
                    }
                    elems.Add(elem);
                }
                return true;
            }
        }

        #endregion

    }

    /// <summary>
    /// A bracketed list of visualization names. Each element may be an identifier or a string
    /// literal, and both become plain strings.
    /// </summary>
    class DTVisuList : DTList<string>
    {
        #region Constructor

        public static DTVisuList Instance
        {
            get { return s_inst; }
        }
        public DTVisuList()
            : base(Strings.MSpec_Type_VisuList, ParseVisuListElem)
        {
        }

        #endregion

        #region Parsing Procedures

        /// <summary>
        /// Returns the element's text, or null when the token is neither an identifier nor a string
        /// literal, which ends the list with failure.
        /// </summary>
        private static string ParseVisuListElem(IParserArgs args)
        {
            IMToken _1;
            if (PH.ParseToken<IMToken>(args, Strings.MSpec_Prod_VisuName,
                                       (IMToken t_) => (t_.TokenType == EMTokenType.Identifier) ||
                                                       PH.IsStringLit(t_),
                                       out _1))
            {
                // The token type chosen by the predicate decides which token interface the value
                // is read from.
                if (_1.TokenType == EMTokenType.Identifier)
                {
                    var tId = (IMTokenId)_1;
                    return tId.Name;
                }
                else
                {
                    var tStLit = (IMTokenLit)_1;
                    return (string)tStLit.Value;
                }
            }
            return null;
        }

        #endregion

        #region Singleton stuff

        static DTVisuList s_inst = new DTVisuList();

        #endregion

    }

    /// <summary>
    /// Parses a slot ownership keyword, REFERENCE or SUBMODULE, into ESlotOwnership.
    /// </summary>
    class DTSlotType : IDefTypeValue
    {
        #region Singleton stuff

        public static DTSlotType Instance
        {
            get { return s_inst; }
        }

        static DTSlotType s_inst = new DTSlotType();

        #endregion

        public DTSlotType()
        {
            m_vals
                = TypeH.CreateDict(
                      Fun.Pair("REFERENCE", (long)ESlotOwnership.Reference),
                      Fun.Pair("SUBMODULE", (long)ESlotOwnership.Submodule)
                      );
        }

        #region IDefTypeValue Members

        // Mapping string -> long so that we can cast result to ESlotOwnership
        private IDictionary<string, long> m_vals;

        public IEnumerable<string> Values
        {
            get { return m_vals.Keys; }
        }

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_SlotType; }
        }

        /// <summary>
        /// The enum value comes from the dictionary; anything after the keyword fails the parse.
        /// </summary>
        public bool Parse(IParserArgs args, out object val)
        {
            long lOwnership;
            if (PH.ParseEnum(args, m_vals, out lOwnership) &&
                PH.ParseEOI(args))
            {
                val = (ESlotOwnership)lOwnership;
                return true;
            }
            // On failure the value is Submodule, not null.
            val = ESlotOwnership.Submodule;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Parses a duration literal into a TimeSpan. The literal's type class selects how its value is
    /// scaled to 100 ns ticks.
    /// </summary>
    class DTTime : IDefType
    {
        #region Singleton stuff

        public static DTTime Instance
        {
            get { return s_inst; }
        }

        static DTTime s_inst = new DTTime();

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_Timespan; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenLit t;
            if ((!PH.ParseLit(args, out t)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }
            try
            {
                // Any exception thrown inside this switch is reported as an overflow in the time
                // literal, and the parse returns false.
                switch ((TypeClass)t.Class)
                {
                    case TypeClass.TIME:
                        // 1 duration unit == 10000 ticks of 100ns
                        unchecked
                        {
                            // A TIME value of 5 becomes 5 * 10000 = 50000 ticks, which is 5 ms.
                            // The multiplication is done in long, so the largest uint value still
                            // fits.
                            uint _ = (uint)(object)t.Value; val = new TimeSpan(_ * 10000L); return true;
                        }
                    case TypeClass.LTIME:
                        // 1 duration unit == 1 ns, but Timespan's minimal unit is 
                        // 100ns
                        checked
                        {
                            // Nanoseconds are divided by 100 with truncation. So 1500 ns gives 15
                            // ticks, and 99 ns gives 0.
                            ulong _ = (ulong)(object)t.Value; val = new TimeSpan((long)(_ / 100)); return true;
                        }
                    // Any literal that is not a time literal is rejected with its own error.
                    default:
                        PH.Error(args, Strings.Err_MSpec_Expected_TimeLit, t);
                        val = null;
                        return false;
                }
            }
            catch (Exception)
            {
                PH.Error(args, Strings.Err_MSpec_OverflowInTimeLit, t);
                val = null;
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Parses an integer literal that must lie in a fixed inclusive range; the result is a long.
    /// </summary>
    class DTSubrange : IDefType
    {
        #region Constructor

        public DTSubrange(long lMin,
                          long lMax)
        {
            // A range whose minimum is above its maximum is refused at construction, so an
            // instance always has lMin <= lMax.
            if (lMin > lMax)
            {
                throw new ArgumentException("Empty subrange");
            }
            m_lMin = lMin;
            m_lMax = lMax;
        }

        #endregion

        #region Members

        private long m_lMin;
        private long m_lMax;

        #endregion

        #region IDefType members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_Subrange; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            IMTokenIntLit ilit;
            if ((!PH.ParseIntLit(args, out ilit)) ||
                (!PH.ParseEOI(args)))
            {
                val = null;
                return false;
            }
            // Signed literals are compared as long, and unsigned ones against bounds clamped to 0.
            // For range 1..10, the literal 12 is rejected and 7 is accepted.
            if ((ilit.IsSigned &&
                 ((ilit.SignedValue < m_lMin) ||
                  (ilit.SignedValue > m_lMax))) ||
                (!ilit.IsSigned &&
                 ((ilit.UnsignedValue < (ulong)Math.Max(0, m_lMin)) ||
                  (ilit.UnsignedValue > (ulong)Math.Max(0, m_lMax)))))
            {
                // The error message is formatted with the invariant culture, so the bounds print
                // the same on every machine.
                string st =
                    String.Format(NumberFormatInfo.InvariantInfo,
                                  Strings.Err_MSpec_ValueNotInSubrange_2,
                                  m_lMin,
                                  m_lMax
                                  );
                PH.Error(args, st, ilit);
                val = null;
                return false;
            }
            else
            {
                // An accepted unsigned value is at most the upper bound, so converting it to long
                // keeps its value.
                if (ilit.IsSigned)
                    val = ilit.SignedValue;
                else
                    val = (long)ilit.UnsignedValue;
                return true;
            }
        }

        #endregion
    }

    class DTPragmaList : DTList<string>
    {
        #region Singleton stuff

        public static DTPragmaList Instance
        {
            get { return s_inst; }
        }

        static DTPragmaList s_inst = new DTPragmaList();

        #endregion

        #region Constructor

        public DTPragmaList()
            : base(Strings.MSpec_Type_PragmaList, ParsePragma)
        {
        }

        #endregion

        #region Parsing procedures

        /// <summary>
        /// Reads "{", then tokens up to the matching "}". It appends each token with one leading
        /// space and puts string literals back in single quotes. For input {attribute 'x'} the
        /// result is "{ attribute 'x' }". On any error it returns null, which makes the enclosing
        /// list fail.
        /// </summary>
        private static string ParsePragma(IParserArgs args)
        {
            var sb = new StringBuilder();
            IMTokenOp tOp;
            if (PH.ParseOP(args, "{", out tOp))
            {
                // The opening brace starts the text without a leading space.
                sb.Append(tOp.Operator);
                do
                {
                    if (PH.PeekTokenByType(args, EMTokenType.Identifier))
                    {
                        IMTokenId tIdent;
                        PH.ParseID(args, Strings.MSpec_Type_Id, out tIdent);
                        sb.AppendFormat(" {0}", tIdent.Name);
                    }
                    else if (PH.PeekTokenByType(args, EMTokenType.Literal))
                    {
                        IMTokenLit tLit;
                        PH.ParseLit(args, out tLit);
                        if ((TypeClass)tLit.Class != TypeClass.STRING)
                        {
                            PH.Error(args, Strings.Err_MSpec_OnlyStringLitsInPragmas, tLit);
                            return null;
                        }
                        sb.AppendFormat(" '{0}'", tLit.Value);
                    }
                    else if (PH.PeekTokenByType(args, EMTokenType.Operator))
                    {
                        PH.ParseTokenWithType<IMTokenOp>(args,
                                                         Strings.MSpec_Prod_Operator, EMTokenType.Operator,
                                                         out tOp);
                        sb.AppendFormat(" {0}", tOp.Operator);
                        if (tOp.Operator == "}")
                            return sb.ToString();
                        else if (tOp.Operator == "{" ||
                                 tOp.Operator == "," ||
                                 tOp.Operator == "[" || tOp.Operator == "]")
                        {
                            // A nested brace, a comma or a square bracket is an error. The comma
                            // and the closing bracket are also the enclosing list's own separator
                            // and terminator.
                            PH.Error(args, Strings.Err_MSpec_InvalidOpInPragma, tOp);
                            return null;
                        }
                        else
                        {
                            // Any other operator is kept as text, and reading goes on with the
                            // next token.
                            continue;
                        }
                    }
                    else if (args.Tokens.HasToken)
                    {
                        var tUnexpected = args.Tokens.Peek();
                        string st = string.Format(Strings.Err_MSpec_UnexpectedTokenInPragma_1, tUnexpected);
                        PH.Error(args, st, tUnexpected);
                        return null;
                    }
                    else
                    {
                        // Input that ends before "}" is reported at the current line and column.
                        PH.Error(args, Strings.Err_MSpec_EOIInPragma,
                                 args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
                        return null;
                    }
                } while (true);
            }
            else
            {
                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Parses a variable path such as a.b[1, 2].c into a tree of access nodes. An instance may
    /// carry a variable kind, which is exposed through Kind.
    /// </summary>
    class DTVarPath : IDefTypeVariable2
    {
        #region Singleton stuff

        // The variable path type whose variables have the given kind (any kind for null), as the
        // definition specifications ask for it.
        public static DTVarPath Instance(EVarKind? kind)
        {
            // Without a kind the shared instance is returned; a given kind gets a new instance on
            // each call.
            return kind == null ? s_inst : new DTVarPath(kind);
        }

        static DTVarPath s_inst = new DTVarPath(null);

        DTVarPath(EVarKind? kind)
        {
            m_kind = kind;
        }

        EVarKind? m_kind;

        public EVarKind? Kind
        {
            get { return m_kind; }
        }

        #endregion

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_VarPath; }
        }

        private static bool ParseSep(IParserArgs args)
        {
            return PH.ParseOP(args, ".");
        }

        private static bool PeekInnerEnd(IParserArgs args)
        {
            return PH.PeekOP(args, "]");
        }

        private static bool ParseInnerSep(IParserArgs args)
        {
            return PH.ParseOP(args, ",");
        }

        /// <summary>
        /// Returns null on failure so ParseSeq can detect it.
        /// </summary>
        private static IMTokenIntLit ParseIntLit(IParserArgs args)
        {
            IMTokenIntLit _0;
            return PH.ParseIntLit(args, out _0) ? _0 : null;
        }

        /// <summary>
        /// Reads one path segment: an identifier, then any number of [i, j, ...] index groups. Each
        /// group wraps the previous node, so x[1][2] becomes IndexAccess(IndexAccess(x, [1]), [2]).
        /// It returns null if an index group does not parse.
        /// </summary>
        private static IInstanceAccess ParseAccess(IParserArgs args)
        {
            IMTokenId t;
            if (PH.ParseID(args, Strings.MSpec_Type_Id, out t))
            {
                var acc = new VariableAccess(t.Name);
                IIndexAccess ia = null;
                IInstanceAccess ta = acc;
                while (PH.PeekOP(args, "["))
                {
                    List<IMTokenIntLit> cs;
                    if (PH.ParseOP(args, "[") &&
                        DTList<IMTokenIntLit>.ParseSeq(args, PeekInnerEnd, ParseInnerSep,
                                                       ParseIntLit, out cs) &&
                        PH.ParseOP(args, "]"))
                    {
                        // Signed indices are used as they are, and unsigned ones are cast to long.
                        ia =
                            new IndexAccess(ta, Fun.Map<IMTokenIntLit, long>(
                                                    i => (i.IsSigned) ? i.SignedValue : (long)i.UnsignedValue,
                                                    cs));
                        ta = ia;
                    }
                    else
                        return null;
                }
                return ta;
            }
            else
                return null;
        }

        /// <summary>
        /// Splits the input into segments at '.', then folds them from the left into MemberAccess
        /// nodes. An empty path is rejected, even though ParseSeq itself accepts empty input.
        /// </summary>
        public bool Parse(IParserArgs args, out object val)
        {
            // Parsing runs on new ParserArgs whose token source is the original tokens wrapped in
            // TokenOperatorSeparator. The source-position factory and the messages are kept.
            args =
                new ParserArgs(
                    new TokenOperatorSeparator(args.Tokens),
                    args.CreateSourcePos,
                    args.Messages
                    );
            List<IInstanceAccess> lst;
            if (DTList<IInstanceAccess>.ParseSeq(args, PH.IsEOI, ParseSep,
                                                 ParseAccess, out lst) &&
                !lst.IsEmpty())
            {
                // A left fold nests from the front. For segments a, b, c the value is
                // MemberAccess(MemberAccess(a, b), c), and a single segment is returned without a
                // MemberAccess around it.
                val =
                    Fun.Foldl1(lst,
                               (IInstanceAccess ia1, IInstanceAccess ia2) =>
                                   new MemberAccess(ia1, ia2));
                return true;
            }
            else
            {
                val = null;
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// A leaf of a variable path that holds one variable name.
    /// </summary>
    class VariableAccess : IVariableAccess
    {
        public VariableAccess(string stVar)
        {
            m_stVar = stVar;
        }

        private string m_stVar;

        public string Variable
        {
            get { return m_stVar; }
        }

        public override String ToString()
        {
            return m_stVar;
        }
    }

    /// <summary>
    /// Joins two parts of a path. ToString prints them with a '.' between, so a.b.c is rebuilt from
    /// the nested nodes.
    /// </summary>
    class MemberAccess : IMemberAccess
    {
        public MemberAccess(IInstanceAccess left, IInstanceAccess right)
        {
            m_left = left;
            m_right = right;
        }

        private IInstanceAccess m_left;

        public IInstanceAccess Left
        {
            get { return m_left; }
        }

        private IInstanceAccess m_right;

        public IInstanceAccess Right
        {
            get { return m_right; }
        }

        public override String ToString()
        {
            return Left + "." + Right;
        }
    }

    /// <summary>
    /// Applies a list of indices to a base access. ToString prints the base followed by the indices
    /// in brackets, for example b[1, 2].
    /// </summary>
    class IndexAccess : IIndexAccess
    {
        public IndexAccess(IInstanceAccess baseA,
                           IEnumerable<long> indices)
        {
            m_base = baseA;
            m_indices = ListH.Create(indices);
        }

        private IInstanceAccess m_base;

        public IInstanceAccess Base
        {
            get { return m_base; }
        }

        private List<long> m_indices;

        public IList<long> Indices
        {
            // A read-only wrapper is returned, so callers cannot change the stored index list
            // through this property.
            get { return m_indices.AsReadOnly(); }
        }

        public override String ToString()
        {
            // An IndexAccess built from an empty "[]" group prints as "[]".
            return Base + "["
                   + string.Join(", ", m_indices.Select(l => l.ToString()).ToArray())
                   + "]";
        }
    }

    #endregion

    /// <summary>
    /// Parses a task reference written as a kind keyword, then '.', then either a standard task
    /// name or a custom task identifier.
    /// </summary>
    class DTTaskRef : IDefType
    {
        #region Singleton stuff

        public static DTTaskRef Instance
        {
            get { return s_inst; }
        }

        static DTTaskRef s_inst = new DTTaskRef();

        #endregion

        public DTTaskRef()
        {
            // The first table maps the kind keywords and the second maps the standard task levels;
            // both hold long values for ParseEnum.
            m_taskValues = TypeH.CreateDict(
                               Fun.Pair("STANDARD_TASK", (long)ETaskRefKind.StandardTask),
                               Fun.Pair("CUSTOM_TASK", (long)ETaskRefKind.CustomTask));
            m_standardTasks = TypeH.CreateDict(
                                  Fun.Pair("LOW", (long)EStandardTask.Low),
                                  Fun.Pair("MEDIUM", (long)EStandardTask.Medium),
                                  Fun.Pair("HIGH", (long)EStandardTask.High));
        }

        private IDictionary<string, long> m_taskValues;
        private IDictionary<string, long> m_standardTasks;

        #region IDefType Members

        public string DisplayName
        {
            get { return Strings.MSpec_Type_TaskRef; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            long lTask;
            if (!PH.ParseEnum(args, m_taskValues, out lTask)
                || !PH.ParseOP(args, "."))
            {
                val = null;
                return false;
            }
            long lStdTask;
            string stCustomTask;
            // A kind value of 0 selects the standard-task form. For example, if MEDIUM follows,
            // the value is TaskRefStandard(EStandardTask.Medium).
            if (lTask == 0 && PH.ParseEnum(args, m_standardTasks, out lStdTask) &&
                PH.ParseEOI(args))
            {
                val = new TaskRefStandard((EStandardTask)(int)lStdTask);
                return true;
            }
            // A kind value of 1 selects the custom-task form, whose name is taken as written.
            if (lTask == 1 && PH.ParseID(args, Strings.MSpec_Type_Id, out stCustomTask) &&
                PH.ParseEOI(args))
            {
                val = new TaskRefCustom(stCustomTask);
                return true;
            }
            // Any other kind value, or a mismatch in the selected form, gives false with a null
            // value.
            val = null;
            return false;
        }

        #endregion
    }

}
