/*
 * Tree item for one POU variable, holding its name, type, comment, initial value and a packed flag
 * word. The main constructor fills these fields. If the type is a one-dimensional array, it adds
 * one child item per element, then runs Initialize, which falls back to a default literal for the
 * type class when no initial value is declared. Element items come from the second constructor and
 * have no Variable, so their Initialize does nothing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using EvreZo.Common.PouTreeBrowser;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    public class VariableWrapper : BasePouTreeItem, IPouTreeItem
    {
        private Guid applicationGuid;

        public IVariable3 Variable { get; set; }

        public Guid GvlObjectGuid { get; internal set; }

        public IExpression InitialValue { get; internal set; }

        /// <summary>
        /// Bit set built in the constructor, with one bit for each VarFlag set on the variable.
        /// </summary>
        public long Flags { get; internal set; } = 0;

        public bool IsRetain { get; internal set; }

        /// <summary>
        /// Returns empty text when there is no initial value. Otherwise it shortens the type
        /// keyword in typed literals, e.g. TIME#5s becomes T#5s. Replace changes every occurrence
        /// of the keyword in the text, not only the prefix.
        /// </summary>
        public string InitialValueString
        {
            get
            {
                if (InitialValue != null)
                {
                    switch (InstanceType)
                    {
                        case "TIME":
                            return InitialValue.ToString().Replace("TIME", "T");
                        case "TIME_OF_DAY":
                            return InitialValue.ToString().Replace("TIME_OF_DAY", "TOD");
                        case "DATE_AND_TIME":
                            return InitialValue.ToString().Replace("DATE_AND_TIME", "DT");
                        // The switch matches exact type names, so DATE_AND_TIME values never reach
                        // this replacement.
                        case "DATE":
                            return InitialValue.ToString().Replace("DATE", "D");
                        default:
                            return InitialValue.ToString();
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public VariableWrapper(IVariable3 variable, Guid applicationGuid, string pouType)
        {
            InstanceName = variable.OrgName;
            InstanceType = variable.Type.ToString();
            Variable = variable;
            Comment = variable.Comment?.Trim();

            // IsRetain mirrors the Retain bit, which is also ORed into Flags below.
            IsRetain = variable.GetFlag(VarFlag.Retain);

            // Each set flag ORs in its own bit and each unset flag ORs in 0, so Flags only gains
            // bits from its starting 0.
            Flags |= variable.GetFlag(VarFlag.Retain) ? 0x00000400 : 0;
            Flags |= variable.GetFlag(VarFlag.Constant) ? 0x00000040 : 0;
            Flags |= variable.GetFlag(VarFlag.Persist) ? 0x00000800 : 0;
            Flags |= variable.GetFlag(VarFlag.RadianInput) ? 0x00200000 : 0;
            Flags |= variable.GetFlag(VarFlag.Read) ? 0x00000001 : 0;

            this.applicationGuid = applicationGuid;
            POUType = pouType;
            // Must run after Variable, applicationGuid and POUType are set, since it reads the type,
            // resolves bounds through the application and gives each element the POU type.
            PopulateArrayElements();
            Initialize();
        }

        /// <summary>
        /// Builds an element child named by its index in brackets (index 3 gives "[3]") and typed
        /// by the array's base type. Variable stays null.
        /// </summary>
        public VariableWrapper(int index, IArrayType array, Guid applicationGuid, string pouType)
        {
            InstanceName = "[" + index.ToString() + "]";
            InstanceType = array.Base.ToString();
            this.applicationGuid = applicationGuid;

            POUType = pouType;
            // With Variable null, Initialize returns at once, so an element has no initial value
            // and its InitialValueString is empty.
            Initialize();
        }

        private void PopulateArrayElements()
        {
            // The check is case-insensitive. Only types whose text begins with "array" and that
            // cast to IArrayType are expanded.
            if (InstanceType.ToLowerInvariant().StartsWith("array"))
            {
                try
                {

                    IArrayType arr = Variable.Type as IArrayType;

                    if (arr != null)
                    {
                        string arrayType = arr.Base.ToString();

                        // Only one-dimensional arrays get children; an array with more dimensions
                        // stays a leaf.
                        if (arr.Dimensions.Length == 1)
                        {
                            int lowerBorder = GetArrayLowerBorder(arr);
                            int upperBorder = GetArrayUpperBorder(arr);

                            // Bounds are inclusive: ARRAY[1..3] gives children [1], [2] and [3].
                            // When the lower bound is above the upper one, no children are added.
                            for (int arrIndex = lowerBorder; arrIndex <= upperBorder; arrIndex++)
                            {
                                VariableWrapper vart = new VariableWrapper(arrIndex, arr, applicationGuid, POUType);
                                vart.KindOfCall = "ArrayElement";
                                // Each element points back to this wrapper as both its tree parent
                                // and its POU parent.
                                vart.TreeParentItem = this;
                                vart.PouParentItem = this;
                                items.Add(vart);
                            }
                        }
                    }
                }
                catch
                { 
                
                }
            }
        }

        /// <summary>
        /// Resolves the first dimension's lower bound. A literal is parsed directly; a named bound
        /// is looked up as a variable and its initial value is parsed. Any exception, such as an
        /// unknown name or text that is not an integer, leaves the result at 0.
        /// </summary>
        private int GetArrayLowerBorder(IArrayType array)
        {
            int lowerBorder = 0;

            try
            {
                if (array.Dimensions[0].LowerBorder.IsLiteral)
                {
                    lowerBorder = int.Parse(array.Dimensions[0].LowerBorder.ToString());
                }
                else
                {
                    // Each call builds a new helper, which gathers all signatures again.
                    SignatureVariableHelper signatureHandler = new SignatureVariableHelper(applicationGuid);
                    bool isGlobal = false;
                    string typeString = string.Empty;
                    string valueIntiString = string.Empty;
                    IVariable3 variableInfo = signatureHandler.GetVariable(array.Dimensions[0].LowerBorder.ToString(), out isGlobal, out typeString, out valueIntiString);
                    lowerBorder = int.Parse(variableInfo.Initial.ToString());
                }
            }
            catch
            {
            
            }

            return lowerBorder;
        }

        /// <summary>
        /// Resolved the same way as the lower bound, but any failure gives 10, so an unresolvable
        /// bound N gives elements from the lower bound up to 10.
        /// </summary>
        private int GetArrayUpperBorder(IArrayType array)
        {
            int upperBorder = 10;
            try
            {
                if (array.Dimensions[0].UpperBorder.IsLiteral)
                {
                    upperBorder = int.Parse(array.Dimensions[0].UpperBorder.ToString());
                }
                else
                {
                    SignatureVariableHelper signatureHandler = new SignatureVariableHelper(applicationGuid);
                    bool isGlobal = false;
                    string typeString = string.Empty;
                    string valueIntiString = string.Empty;
                    IVariable3 variableInfo = signatureHandler.GetVariable(array.Dimensions[0].UpperBorder.ToString(), out isGlobal, out typeString, out valueIntiString);
                    upperBorder = int.Parse(variableInfo.Initial.ToString());
                }
            }
            catch
            {
            
            }

            return upperBorder;
        }

        /// <summary>
        /// Sets the type class text in upper case and copies the declared initial value. Without a
        /// declared value it parses a default literal for the type class: BOOL gets FALSE, and a
        /// class that is not listed gets 0.
        /// </summary>
        public void Initialize()
        {
            if (Variable == null)
            {
                return;
            }

            InstanceClass = Variable?.Type?.Class.ToString()?.ToUpperInvariant();
            InitialValue = Variable.Initial;

            string defaultInitValueString = string.Empty;

            if (InitialValue == null)
            {
                switch (Variable.Type.Class)
                {
                    case TypeClass.Bool:
                        defaultInitValueString = "FALSE";
                        break;
                    case TypeClass.Real:
                    case TypeClass.LReal:
                        defaultInitValueString = "0.0";
                        break;
                    case TypeClass.String:
                        defaultInitValueString = "''";
                        break;
                    case TypeClass.WString:
                        defaultInitValueString = "\"\"";
                        break;
                    case TypeClass.Time:
                        defaultInitValueString = "T#0ms";
                        break;
                    case TypeClass.Date:
                        defaultInitValueString = "DATE#1970-01-01";
                        break;
                    case TypeClass.DateAndTime:
                        defaultInitValueString = "DT#1970-01-01-00:00";
                        break;
                    case TypeClass.TimeOfDay:
                        defaultInitValueString = "TOD#00:00";
                        break;
                    case TypeClass.LTime:
                        defaultInitValueString = "LTIME#0ms";
                        break;
                    default:
                        defaultInitValueString = "0";
                        break;
                }

                if (defaultInitValueString.Length == 0)
                {
                    InitialValue = null;
                }

                // The default literal goes through the language model's scanner and parser, so
                // InitialValue is an IExpression just like a declared one.
                IScanner iec61131_2_Scanner = SystemInstances.LanguageModelMgr.CreateScanner(defaultInitValueString, false, false, false, false);
                InitialValue = SystemInstances.LanguageModelMgr.CreateParser(iec61131_2_Scanner).ParseOperand();
            }

            // Raised on every call where Variable is set, so bound views refresh the displayed
            // initial value.
            OnPropertyChanged("InitialValueString");
        }
    }
}
