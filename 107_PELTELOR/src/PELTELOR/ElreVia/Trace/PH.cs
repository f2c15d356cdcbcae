/*
 * Turns trace variable strings into the names shown to the user, and resolves device parameter
 * locations against the primary project. A string that parses as a ParamLoc goes to FindParameter.
 * That method walks from the device object, through an optional connector, to a parameter and its
 * sub-elements, and VisibleName formats the result. Any other string is parsed as an expression,
 * and when the instance path is hidden, LastComponent rebuilds it from light nested expression
 * classes that keep only the final name of each access. FindParamLocByDisplayPath goes the other
 * way, matching a dotted display path against the parameter input assistant tree. The class keeps
 * no state.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Trace
{
    public static class PH
    {
        /// <summary>
        /// True when the string has ParamLoc syntax; this does not check that the parameter exists
        /// in the project (ParameterExists does that).
        /// </summary>
        public static bool IsParamLoc(string stParam)
        {
            return ParamLoc.Parse(stParam) != null;
        }

        /// <summary>
        /// Resolves a parameter location to a ParamInst and returns null at the first step that
        /// fails. The steps are: no primary project, a device path that does not match exactly one
        /// object, an object that is not a device, a missing connector, a missing parameter set or
        /// IIoProvider, an unknown parameter id, or an unknown sub-element name.
        /// </summary>
        public static ParamInst FindParameter(ParamLoc pr)
        {
            Debug.Assert(pr != null);

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
                return null;
            int nProj = proj.Handle;
            // The device path must name exactly one object; zero matches or an ambiguous path both
            // give null.
            Guid[] adeviceGuids = APEnvironment.ObjectMgr.GetAllObjects(nProj, Fun.ToArr(pr.DevicePath.Components));
            if (adeviceGuids.Length != 1)
                return null;
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, adeviceGuids[0]);
            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return null;
            IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProj, adeviceGuids[0]).Object;
            IParameterSet hostParamSet = null;
            IIoProvider ioProv = null;
            // Without a connector id the parameter lives on the device itself, so the device's own
            // parameter set and the device as IIoProvider are used; otherwise both come from the
            // connector with that id.
            if (!pr.ConnectorId.HasValue)
            {
                hostParamSet = devObj.DeviceParameterSet;
                ioProv = devObj as IIoProvider;
            }
            else
            {
                int connId = pr.ConnectorId.Value;
                IConnector connector = Fun.Find(con_ => con_.ConnectorId == connId, Fun.Cast<IConnector>(devObj.Connectors));
                if (connector == null)
                    return null;
                hostParamSet = connector.HostParameterSet;
                ioProv = connector as IIoProvider;
            }
            // Both a parameter set and an IIoProvider are required, because the module address
            // below is read from the provider.
            if (hostParamSet == null || ioProv == null)
                return null;
            if (!hostParamSet.Contains(pr.ParameterId))
                return null;
            IParameter paramTop = hostParamSet.GetParameter(pr.ParameterId);
            // Holds the chain from the top-level parameter down to the deepest sub-element, in
            // path order, so the last entry is always the element to descend from next.
            List<IDataElement4> lstParaAndSubs = new List<IDataElement4>();
            lstParaAndSubs.Add((IDataElement4)paramTop);
            // For a sub-element path such as "a.b", this first looks up "a" under the parameter
            // and then "b" under "a". An element without sub-elements, or without that name, ends
            // the search with null.
            foreach (string subElem in pr.SubElemPath.Components)
            {
                IDataElement4 elemLast = lstParaAndSubs[lstParaAndSubs.Count - 1];
                if (!elemLast.HasSubElements || !elemLast.SubElements.Contains(subElem))
                    return null;
                lstParaAndSubs.Add((IDataElement4)elemLast.SubElements[subElem]);
            }
            uint devAddr, bitNr;
            // The address and bit number come from whichever provider was chosen above: the device
            // itself or the connector.
            ioProv.GetModuleAddress(out devAddr, out bitNr);
            return new ParamInst(nProj, adeviceGuids[0], lstParaAndSubs, devAddr, bitNr);
        }

        /// <summary>
        /// A string that does not parse, or a location that cannot be resolved in the primary
        /// project, both count as not existing.
        /// </summary>
        public static bool ParameterExists(string stParamLoc)
        {
            ParamLoc pr = ParamLoc.Parse(stParamLoc);
            return pr != null && PH.FindParameter(pr) != null;
        }

        /// <summary>
        /// An unparsable location gives an empty string rather than null.
        /// </summary>
        public static string VisibleName(string stParamLoc, bool bParamString, bool bHideInstancePath)
        {
            ParamLoc pr = ParamLoc.Parse(stParamLoc);
            if (pr == null)
                return string.Empty;
            return VisibleName(pr, bParamString, bHideInstancePath);
        }

        /// <summary>
        /// If the parameter can no longer be resolved, the visible parameter name stored in the
        /// location is used instead, so a stale location still gets a readable name.
        /// </summary>
        public static string VisibleName(ParamLoc pr, bool bParamString, bool bHideInstancePath)
        {
            Debug.Assert(pr != null);
            ParamInst pi = FindParameter(pr);
            if (pi != null)
            {
                return VisibleName(pi, bParamString, bHideInstancePath);
            }
            else
            {
                return VisibleParamName(pr.DevicePath, pr.VisibleParamName, bParamString, bHideInstancePath);
            }
        }

        /// <summary>
        /// Builds the device path from the object's dotted full name, then appends the visible name
        /// of each element in the chain, giving the parameter followed by its sub-elements.
        /// </summary>
        public static string VisibleName(ParamInst pi, bool bParamString, bool bHideInstancePath)
        {
            Debug.Assert(pi != null);
            DPath devPath = new DPath(APEnvironment.ObjectMgr.GetDottedFullName(pi.ProjectHandle, pi.DeviceGuid));
            DPath paramName = new DPath();
            foreach (var elem in pi.Elements)
                paramName += elem.VisibleName;
            return VisibleParamName(devPath, paramName.ToString(), bParamString, bHideInstancePath);
        }

        public static string VisibleParamName(DPath devPath, string stVisibleParamName, bool bParamString, bool bHideInstancePath)
        {
            // The full form joins DPath.SubPath(devPath, 1) with the parameter name; hiding the
            // instance path keeps only the parameter name.
            var paramPath = DPath.SubPath(devPath, 1) + stVisibleParamName;
            string paramInst = bHideInstancePath ? stVisibleParamName : paramPath.ToString();
            // With bParamString set, the localized Strings.Parameter text is appended in
            // parentheses, for example "Name (…)" where the parentheses hold that text.
            if (bParamString)
                return string.Format("{0} ({1})", paramInst, Strings.Parameter);
            else
                return paramInst;
        }

        /// <summary>
        /// Parameter locations are always shown with the parameter suffix; any other string is
        /// treated as a variable expression.
        /// </summary>
        public static string DisplayName(string stVarname, bool bHideInstancePath)
        {
            ParamLoc pr = ParamLoc.Parse(stVarname);
            if (pr == null)
                return VisibleVarName(stVarname, bHideInstancePath);
            else
            {
                return VisibleName(pr, true, bHideInstancePath);
            }
        }
        /// <summary>
        /// Equal to DisplayName(stVarname, false)
        /// </summary>
        public static string DisplayName(string stVarname)
        {
            return DisplayName(stVarname, false);
        }

        /// <summary>
        /// The name is shortened only when hiding is requested and the string is not empty. A
        /// string that does not parse as an expression is returned unchanged.
        /// </summary>
        private static string VisibleVarName(string stVarname, bool bHideInstancePath)
        {
            if (bHideInstancePath && !string.IsNullOrEmpty(stVarname))
            {
                IExpression exp = Helper.ParseExpression(stVarname);
                if (exp == null)
                    return stVarname;
                return LastComponent(exp).ToString();
            }
            else
                return stVarname;
        }

        /// <summary>
        /// Rebuilds an expression so that each variable reference keeps only its last member. For
        /// example, "P.fb.arr[P.i]" becomes an index access on "arr" with index "i", printed as
        /// "arr[i]". New nodes wrap the original expression so that type and position queries still
        /// reach it. Any expression kind not handled here is returned as it stands.
        /// </summary>
        private static IExpression LastComponent(IExpression exp)
        {
            if (exp is IIndexAccessExpression)
            {
                IIndexAccessExpression indexAccExp = (IIndexAccessExpression)exp;
                return new PH.IndexAccessExpression(LastComponent(indexAccExp.Var),
                    Fun.ToArr(Fun.Map(LastComponent, exp, indexAccExp.Accesses)), indexAccExp);
            }
            if (exp is ICompoAccessExpression)
            {
                ICompoAccessExpression cmpAccExp = (ICompoAccessExpression)exp;
                // A literal right side is a bit number, as in "x.3", so the bit is kept on the
                // shortened left part. A non-literal right side is a member name, and it alone is
                // the last component.
                if (cmpAccExp.Right.IsLiteral)
                    return new PH.BitAccessExpression(LastComponent(cmpAccExp.Left), cmpAccExp.Right.ToString(), cmpAccExp);
                else
                    return cmpAccExp.Right;
            }
            if (exp is IDeRefAccessExpression)
            {
                IDeRefAccessExpression deRefExp = (IDeRefAccessExpression)exp;
                return new PH.DeRefAccessExpression(LastComponent(deRefExp.Base), deRefExp);
            }
            // The global scope marker is dropped, and only the shortened base is returned.
            if (exp is IGlobalScopeExpression)
            {
                IGlobalScopeExpression gse = (IGlobalScopeExpression)exp;
                return LastComponent(gse.Base);
            }
            if (exp is IBitAccess)
            {
                IBitAccess bitAcc = (IBitAccess)exp;
                return new PH.BitAccessExpression(LastComponent(bitAcc.Base), bitAcc.BitNr.ToString(System.Globalization.NumberFormatInfo.InvariantInfo), bitAcc);
            }
            // Only binary +, -, MOD, * and / are rebuilt, with each operand shortened; any other
            // operator expression falls through unchanged.
            if (PH.OperatorExpression.IsSupported(exp))
            {
                var opExp = exp as IOperatorExpression;
                return new PH.OperatorExpression(Fun.ToArr(Fun.Map(LastComponent, exp, opExp.Operands)), opExp.Code, opExp);
            }
            // Casts are removed from the shortened name; only the shortened base is kept.
            if (exp is ICastExpression)
            {
                return LastComponent(((ICastExpression)exp).Base);
            }
            return exp;
        }

        public static string DisplayName(TraceSignal tv, bool bHideInstancePath)
        {
            return DisplayName(tv.VariableName, bHideInstancePath);
        }
        /// <summary>
        /// Extension method that shows the signal's variable with the full instance path.
        /// </summary>
        public static string DisplayName(this TraceSignal tv)
        {
            return DisplayName(tv, false);
        }

        /// <summary>
        /// Uses a freshly created parameter input category from ConfH.
        /// </summary>
        public static ParamLoc FindParamLocByDisplayPath(int nProj, Guid gdApp, string stDisplayPath)
        {
            return FindParamLocByDisplayPath(ConfH.CreateParamInputCategory(), nProj, gdApp, stDisplayPath);
        }

        /// <summary>
        /// Walks the display path one component at a time, matching item names case-insensitively
        /// against the current level of the input assistant tree. It returns a location only when
        /// every component matched and the final item is a selectable parameter item.
        /// </summary>
        public static ParamLoc FindParamLocByDisplayPath(IInputAssistantCategory2 catParams,int nProj, Guid gdApp, string stDisplayPath)
        {
            IInputAssistantItem[] iiitems = catParams.GetItems(true, nProj, gdApp);
            DPath displayPath = new DPath(stDisplayPath);

            int iCmpCur = 0;
            IInputAssistantItem iiitemFound = null;
            // The loop stops early when a level has no items. The end check on iCmpCur then
            // rejects any path that is longer than the branch it follows.
            while (iCmpCur != displayPath.NumComponents
                && iiitems != null)
            {
                iiitemFound = Fun.Find(it => StrEqI(it.Name, displayPath[iCmpCur]), iiitems);
                if(iiitemFound != null)
                    iiitems = iiitemFound.GetItems();
                // A missing match or a leaf item clears the item list, which ends the loop. The
                // counter is still increased, so a path like "Dev.Param" where Param is a leaf
                // reaches 2 of 2 components and can succeed.
                if (iiitemFound == null || iiitems != null && iiitems.Length == 0)
                    iiitems = null;
                iCmpCur++;
            }
            // An empty display path never enters the loop and therefore returns null. So does a
            // path whose last component did not match, because iiitemFound is then null.
            if (iiitemFound != null && iiitemFound is IParameterInputAssistantItem
                && iiitemFound.Selectable && iCmpCur == displayPath.NumComponents)
            {
                return ParamLoc.Parse(iiitemFound.QualifiedName);
            }
            else
                return null;
        }

        static private bool StrEqI(string st1, string st2)
        {
            return string.Equals(st1, st2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Forwards literal, type, data location, position and error reporting to the wrapped
        /// original expression, so a rebuilt node keeps the original's compile information and
        /// changes only its text. Breakpoints are not supported, and code generator attributes are
        /// neither stored nor returned.
        /// </summary>
        class DummyExpression
        {
            IExpression2 m_expBase;
            public DummyExpression(IExpression2 expBase)
            {
                m_expBase = expBase;
            }
            public ILiteralValue Literal(IPrecompileScope scope)
            {
                return m_expBase.Literal(scope);
            }
            public ICompiledType Type
            {
                get { return ((IExpression)m_expBase).Type; }
            }
            public int ScratchOffset
            {
                get { return ((IExpression)m_expBase).ScratchOffset; }
            }
            public bool IsStatement
            {
                get { return false; }
            }
            public bool IsLiteral
            {
                get { return ((IExpression)m_expBase).IsLiteral; }
            }
            public ILiteralValue Literal(IScope scope)
            {
                return ((IExpression)m_expBase).Literal(scope);
            }
            public IDataLocation DataLocation(IScope scope)
            {
                return ((IExpression)m_expBase).DataLocation(scope);
            }
            public ISourcePosition Position
            {
                get { return ((IExprement)m_expBase).Position; }
            }
            public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
            {
                return null;
            }
            public IBreakpoint Breakpoint
            {
                get { return null; }
            }
            public ICodeGeneratorAttributes CGAttributes
            {
                get
                { return null; }
                set
                { }
            }
            public void AddError(string stError)
            {
                ((IExprement)m_expBase).AddError(stError);
            }
            public void AddWarning(string stWarning)
            {
                ((IExprement)m_expBase).AddWarning(stWarning);
            }
        }
        /// <summary>
        /// Index access whose variable and indices have been shortened. It prints as "var[i, j]".
        /// </summary>
        class IndexAccessExpression : DummyExpression
             , IIndexAccessExpression
        {
            IExpression m_expVar;
            IExpression[] m_accesses; // List of IExpression – indices to access array.
            public IndexAccessExpression(IExpression expVar, IExpression[] accesses, IExpression2 expBase)
                : base(expBase)
            {
                // At least one index is required, so the comma join in ToString always has a first
                // element.
                Debug.Assert(expVar != null
                    && accesses != null
                    && accesses.Length != 0);
                m_expVar = expVar;
                m_accesses = accesses;
            }
            public IExpression Var { get { return m_expVar; } }
            public IExpression[] Accesses { get { return m_accesses; } }
            public void AcceptVisitor(IExprVisitor visitor)
            {
                visitor.visit(this);
            }
            public override string ToString()
            {
                System.Text.StringBuilder bld = new System.Text.StringBuilder();
                bld.Append(m_expVar.ToString());
                bld.Append("[");
                bld.Append(
                Fun.Foldl1(Fun.Map(exp => exp.ToString(), "", m_accesses),
                    (st1, st2) => st1 + ", " + st2));
                bld.Append("]");
                return bld.ToString();
            }
        }
        /// <summary>
        /// Dereference of a shortened base, printed with a trailing "^".
        /// </summary>
        class DeRefAccessExpression : DummyExpression
            , IDeRefAccessExpression
        {
            IExpression m_expBase;
            public DeRefAccessExpression(IExpression expBase, IExpression2 exp)
                : base(exp)
            {
                m_expBase = expBase;
            }
            public IExpression Base { get { return m_expBase; } }
            public void AcceptVisitor(IExprVisitor visitor)
            {
                visitor.visit(this);
            }
            public override string ToString()
            {
                return m_expBase.ToString() + "^";
            }
        }
        /// <summary>
        /// Bit access on a shortened base. The bit number is kept as text so that ToString
        /// reproduces it exactly.
        /// </summary>
        class BitAccessExpression : DummyExpression
            , IBitAccess
        {
            IExpression m_expBase;
            string m_stBitNr;
            public BitAccessExpression(IExpression expBase, string stBitNr, IExpression2 exp)
                : base(exp)
            {
                m_expBase = expBase;
                m_stBitNr = stBitNr;
            }
            public IExpression Base { get { return m_expBase; } }
            /// <summary>
            /// A bit text that does not fit in a byte, such as "300", or that is not a number,
            /// gives 0.
            /// </summary>
            public byte BitNr
            {
                get
                {
                    byte bitNr;
                    if (!byte.TryParse(m_stBitNr, out bitNr))
                        return 0;
                    return bitNr;
                }
            }
            public void AcceptVisitor(IExprVisitor visitor)
            {
            }
            public override string ToString()
            {
                return m_expBase.ToString() + "." + m_stBitNr;
            }
        }
        /// <summary>
        /// Binary operator expression with shortened operands. For example, operands "a" and "b"
        /// with Modulo print as "a MOD b".
        /// </summary>
        class OperatorExpression : DummyExpression
           , IOperatorExpression
        {
            IExpression[] m_operands;
            Operator m_code;// The operator code
            public OperatorExpression(IExpression[] operands, Operator code, IExpression2 expBase)
                : base(expBase)
            {
                Debug.Assert(IsSupported(operands, code));
                m_operands = operands;
                m_code = code;
            }
            public Operator Code { get { return m_code; } }
            public IExpression[] Operands { get { return m_operands; } }
            public void AcceptVisitor(IExprVisitor visitor)
            {
                visitor.visit(this);
            }
            public override string ToString()
            {
                return Fun.Foldl1(Fun.Map(exp => exp.ToString(), "", m_operands), (st1, st2) => st1 + " " + GetOpString(m_code) + " " + st2);
            }

            private static string GetOpString(Operator code)
            {
                switch (code)
                {
                    case Operator.Addition: return "+";
                    case Operator.Subtraction: return "-";
                    case Operator.Modulo: return "MOD";
                    case Operator.Multiplication: return "*";
                    case Operator.Division: return "/";
                    default: return code.ToString();
                }
            }

            /// <summary>
            /// Operator expressions that fail this check are left unchanged by LastComponent, so
            /// the constructor's assertion holds for every node built there.
            /// </summary>
            public static bool IsSupported(IExpression exp)
            {
                var opExp = exp as IOperatorExpression;
                return opExp != null
                    && IsSupported(opExp.Operands, opExp.Code);
            }

            /// <summary>
            /// Exactly two operands and one of the five arithmetic codes; GetOpString has a symbol
            /// for each of them.
            /// </summary>
            public static bool IsSupported(IExpression[] operands, Operator code)
            {
                return operands != null
                    && operands.Length == 2
                    && (code == Operator.Addition
                    || code == Operator.Subtraction
                    || code == Operator.Modulo
                    || code == Operator.Multiplication
                    || code == Operator.Division);
            }
        }
    }
}
