/*
 * Builds a tree of type nodes from a root signature. BuildTree reserves node IDs, then lets
 * CreateTypeNodesBySign expand each selected variable. Each variable is dispatched on its type
 * class to the structured, array, pointer, alias or basic builders, which recurse into one another
 * through CreateTypeNodeByType and CreateTypeNodeByVar. One ID manager is shared by every node
 * made during the build. A stack of recursive attributes is pushed before each descent and popped
 * after it, so inner builders can see attributes such as "Animation" set further out; BuildTree
 * asserts the stack is empty at the end. Finally every node is flagged as having its attribute
 * conversion done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.GVLObject;



namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// This class generates a tree of TypeNodes.
	/// The tree is generated from a IECSignature.
	/// </summary>
	public class TypeTreeGenerator
	{
		#region Class RecursiveAttribute
        /// <summary>
        /// Stack of attribute name/value pairs, keeping only attributes that
        /// RecursiveAttributes.IsRecursive accepts. Each push from a builder must be matched by a
        /// pop in reverse order before the builder returns.
        /// </summary>
        private class RecursiveAttributeList
        {
            private class StackElem
            {
                public string stAttr;
                public string stValue;
                public StackElem(string stAttr, string stValue)
                {
                    this.stAttr = stAttr;
                    this.stValue = stValue;
                }
            }

            #region Construction / Destruction
            public RecursiveAttributeList()
            {
            }
            #endregion
            
            #region Public methods
            public void PushAttributeIfRecursive(string stAttr, string stValue)
            {
                if( RecursiveAttributes.IsRecursive(stAttr) )
                {
                    _stack.Push(new StackElem(stAttr, stValue));
                }
            }

            public int Count
            {
                get
                {
                    return _stack.Count;
                }
            }

            /// <summary>
            /// Pops only recursive attributes. It throws if the stack is empty or if the name on
            /// top differs from stAttr (case-insensitive), so pops must mirror the pushes exactly.
            /// </summary>
            public void PopAttributeIfRecursive(string stAttr, string stValue)
            {
                if( RecursiveAttributes.IsRecursive(stAttr) )
                {
                    if( _stack.Count==0 )
                        throw new InvalidOperationException("stack empty");
                    StackElem st = (StackElem)(_stack.Peek());

                    if( string.Compare(stAttr, st.stAttr, StringComparison.OrdinalIgnoreCase)!=0 ||
                        string.Compare(stAttr, st.stAttr, StringComparison.OrdinalIgnoreCase)!=0 )
                        throw new InvalidOperationException("Attribute not pushed or wrong push");

                    _stack.Pop();
                }
            }

            /// <summary>
            /// Searches the whole stack, not just the top, so an attribute pushed by any enclosing
            /// level counts. A null stValue matches any value. Non-recursive attribute names always
            /// give false, because they are never pushed.
            /// </summary>
            public bool HasAttributeIfRecursive(string stAttr, string stValue)
            {
                if( !RecursiveAttributes.IsRecursive(stAttr) )
                    return false;
                object[] arr = _stack.ToArray();
                for(int i=0; i<arr.Length; i++)
                {
                    StackElem st = (StackElem)(arr[i]);
                    if( string.Compare(stAttr, st.stAttr, StringComparison.OrdinalIgnoreCase) == 0 &&
                        (stValue==null || string.Compare(stValue, st.stValue, StringComparison.OrdinalIgnoreCase) == 0) )
                        return true;
                }
                return false;
            }

            public bool HasAttributeIfRecursive(string stAttr)
            {
                return HasAttributeIfRecursive(stAttr, null);
            }

            public void PushAttributesIfRecursive(IVariable var)
            {
                // A null variable is ignored, as it is in PopAttributesIfRecursive, so builders
                // called without a variable can still push and pop unconditionally.
                if (var != null)
                {
                    string[] attrs = var.Attributes;
                    for (int i = 0; i < attrs.Length; i++)
                        PushAttributeIfRecursive(attrs[i], var.GetAttributeValue(attrs[i]));
                }
            }

            public void PopAttributesIfRecursive(IVariable var)
            {
                if (var != null)
                {
                    string[] attrs = var.Attributes;
                    // Popping in reverse order is required because pops check the top. For
                    // example, with recursive attributes A then B pushed, popping A first would
                    // find B on top and throw.
                    Array.Reverse(attrs);
                    for (int i = 0; i < attrs.Length; i++)
                        PopAttributeIfRecursive(attrs[i], var.GetAttributeValue(attrs[i]));
                }
            }

            /// <summary>
            /// Unlike the variable overload, there is no null check; callers pass a signature that
            /// was already found.
            /// </summary>
            public void PushAttributesIfRecursive(ISignature sign)
            {
                string[] attrs = sign.Attributes;
                for (int i = 0; i < attrs.Length; i++)
                    PushAttributeIfRecursive(attrs[i], sign.GetAttributeValue(attrs[i]));
            }

            public void PopAttributesIfRecursive(ISignature sign)
            {
                string[] attrs = sign.Attributes;
                Array.Reverse(attrs);
                for (int i = 0; i < attrs.Length; i++)
                    PopAttributeIfRecursive(attrs[i], sign.GetAttributeValue(attrs[i]));
            }
            #endregion

            #region Field declarations
            private Stack _stack = new Stack();
            #endregion
        }
		#endregion

        #region Fields
        private ISignature m_SignRoot;
        private RecursiveAttributeList m_RecursiveAttrStack = new RecursiveAttributeList();
        /// <summary>
        /// ID reserved in the constructor so no node receives it.
        /// </summary>
        public static short INVALID_ID = 0;
		/// <summary>
		/// Shared by every node created by this generator, so IDs stay unique within one build.
		/// </summary>
		private TypeNodeIDManager _ids = new TypeNodeIDManager();
		#endregion
      			
        #region Construction / Destruction
        public TypeTreeGenerator(ISignature sign)
        {
            m_SignRoot = sign;

            _ids.SetIDAlreadyUsed(INVALID_ID);
        }
        #endregion
        	
		#region Public Methods
        /// <summary>
        /// Build a tree and returns it's root nodes.
        /// </summary>
        public TypeNode[] BuildTree()
        {
			if (m_SignRoot == null)
				throw new InvalidOperationException("TypeTreeGenerator.BuildTree is only allowed if a root signature is set");

			// Base ID offset, used only when the root signature has "ComplexInput".
			int typeNodeOffset = 3584;

			if (m_SignRoot.HasAttribute("ComplexInput"))
			{
				if (m_SignRoot.HasAttribute("TypeNodeIDStartOffset"))
				{
					string offsetString = m_SignRoot.GetAttributeValue("TypeNodeIDStartOffset");
					int offsetValue = 0;
					// If the offset text does not parse, the base offset is used unchanged.
					if (Int32.TryParse(offsetString, out offsetValue))
					{
						typeNodeOffset += offsetValue;
					}
				}
				// Marks IDs 0 through typeNodeOffset - 2 as used. For example, an offset attribute
				// of "16" gives 3600 and reserves IDs 0 to 3598.
				for (short i = 0; i < typeNodeOffset - 1; i++)
					this._ids.SetIDAlreadyUsed(i);
			}

			// True gives each top-level node the default root attributes; nested levels pass
			// false.
			TypeNode[] trees = CreateTypeNodesBySign(null, m_SignRoot, true);
			// Runs only after the whole tree exists, so every node at every depth is flagged.
			this.AssignAttributeConvDone(trees);

            Debug.Assert(m_RecursiveAttrStack.Count == 0);
            return trees;
        }
        #endregion
        
        #region Private / Internal methods
        private void AssignAttributeConvDone(TypeNode[] tree)
        {
			Debug.Assert(tree != null);
            foreach (TypeNode tn in tree)
                this.AssignAttributeConvDone(tn);
        }

		/// <summary>
		/// Enumerating a TypeNode yields its children, so this walks the full subtree depth-first.
		/// </summary>
		private void AssignAttributeConvDone(TypeNode tree)
		{
			tree._Attributes.AttributeConversionDone = true;
			foreach (TypeNode tn in tree)
				this.AssignAttributeConvDone(tn);
		}

        /// <summary>
        /// Creates a StructuredTypeNode tree
        /// </summary>
        private TypeNode CreateStructuredTypeNode(TypeNode parent, ITypeNodeType type, IVariable iVar, string stLibraryId)
        {
            // The type name is resolved to its declaring signature. An unknown name throws
            // ArgumentException.
            ISignature sign = LanguageModelUtilities.FindSignature(type.Name, stLibraryId);
            if (sign == null)
                throw new ArgumentException("Invalid Type for StructuredTypeNode" + type.Name);

            string stName = String.Empty;
            LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId);
            if (iVar != null)
            {
                stName = iVar.OrgName;
                localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar);
            }

            // The branch order decides the node kind. A variable with both
            // "ComplexElementInitProvider" and "VariableValueType" becomes a basic node of the
            // keyword type, even for enums and aliases, and its members are not expanded.
            if (iVar != null && iVar.HasAttribute("ComplexElementInitProvider") &&
                iVar.HasAttribute("VariableValueType"))
            {
                TypeNodeType typeNodeType = TypeNodeType.FromKeyword(iVar.GetAttributeValue("VariableValueType"));
                return this.CreateBasicTypeNode(parent, typeNodeType, iVar, stLibraryId);
            }
            else if (sign.GetFlag(SignatureFlag.Enum))
            {
                // Enums are shown as a single basic node carrying the struct's own type.
                return this.CreateBasicTypeNode(parent, type, iVar, stLibraryId);
            }
            else if (sign.GetFlag(SignatureFlag.Alias))
            {
                return this.CreateAliasTypeNode(parent, iVar, sign, stName, stLibraryId);
            }
            else if (sign.Name == "IVISUALISATION")
            {
                VisualizationNode node = new VisualizationNode(parent, type, stName, _ids);
                this.AddAttributes(sign, node);
                return node;
            }
            else 
            {
                //  return StructuredNode
                bool bInAnimation = sign.HasAttribute("Animation");
                StructuredTypeNode tn = new StructuredTypeNode(parent, stName, bInAnimation, type, _ids, localizationInfo);
                // Signature attributes are added before the variable's attributes.
                this.AddAttributes(sign, tn);
                this.AddAttributes(iVar, tn);
                // Pushed before building the children so nested builders see this signature's
                // recursive attributes; popped again after all children are added.
                m_RecursiveAttrStack.PushAttributesIfRecursive(sign);
                TypeNode[] children = this.CreateTypeNodesBySign(tn, sign, false/*bAddRootAttributes*/);
                Debug.Assert(children != null);

                // Maps component names to initial-value text, case-insensitively. If a component
                // is assigned twice, the last assignment wins.
                Dictionary<string, string> htInitConst = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				// Initial values are taken only when the variable has "UseInitValue" and its
				// initializer is a structure initialization.
				if (iVar != null && iVar.Initial is IStructureInitialization && iVar.HasAttribute("UseInitValue") )
				{
					IStructureInitialization init = (IStructureInitialization)iVar.Initial;

					foreach(IAssignmentExpression assignExp in init.CompoInits)
					{
						if (assignExp.LValue != null && assignExp.RValue != null)
						{
                            htInitConst[assignExp.LValue.ToString()] = assignExp.RValue.ToString();
						}
					}
                }

                // Only direct basic children get an initial value; deeper members and non-basic
                // children are added unchanged.
                foreach (TypeNode tnChild in children)
				{
					string stInitValue;
					IBasicTypeNode basicTypeNode = tnChild as IBasicTypeNode;
					if (basicTypeNode != null)
					{
						if (htInitConst.TryGetValue(basicTypeNode.Name, out stInitValue) && stInitValue != null)
						{
							Debug.Assert(basicTypeNode.Type != null);
                            // GetInitialValue returns null when conversion fails, and the node
                            // then keeps its default value.
                            object objInit = this.GetInitialValue(stInitValue, basicTypeNode.Type.Class);
							if (objInit != null)
								basicTypeNode.Value = objInit;
						}
					}
					tn.AddChild(tnChild);
				}

				m_RecursiveAttrStack.PopAttributesIfRecursive(sign);
				return tn;
            }
        }

        /// <summary>
        /// Builds an array node whose children are the elements, one for each index in the declared
        /// range.
        /// </summary>
        private TypeNode CreateArrayTypeNode(TypeNode parent, IType type, IVariable iVar, string stLibraryId)
        {
            string stName = String.Empty;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId);
			if (iVar != null)
            {
                stName = iVar.OrgName;
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar);
			}

            int lowerBound, upperBound;
          
            {
                // Bounds are parsed from the type's text. For "ARRAY [1..3] OF INT", the text
                // after '[' is cut to "1..3]", the part before the first '.' gives "1", and the
                // part after the last '.' gives "3]", trimmed to "3". Only the first dimension is
                // read.
                string stArrayType = type.ToString();
                string stDim = stArrayType.Substring(stArrayType.IndexOf("[") + 1);
                stDim = stDim.Substring(0, stDim.IndexOf("]") + 1);
                string stLowerBound = stDim.Substring(0, stDim.IndexOf("."));
                string stUpperBound = stDim.Substring(stDim.LastIndexOf(".") + 1);
                stUpperBound = stUpperBound.Substring(0, stUpperBound.IndexOf("]"));
                try
                {
                    lowerBound = Int32.Parse(stLowerBound.Trim());
                    upperBound = Int32.Parse(stUpperBound.Trim());
                }
                catch
                {
                    Debug.Assert(false, "Problems in parsing arraydeclaration for visualization");
                    // A parse failure asserts in debug builds and is then rethrown to the caller.
                    throw;
                }
            }
            TypeNodeType typ = new TypeNodeType(type);
			ArrayTypeNode atn = new ArrayTypeNode(parent, stName, typ, _ids, localizationInfo);
            this.AddAttributes(iVar, atn);
            // For element arrays iVar is null, so this push and the matching pop do nothing.
            m_RecursiveAttrStack.PushAttributesIfRecursive(iVar);
            atn.LowerBound = lowerBound;
            atn.UpperBound = upperBound;
            // Both bounds are inclusive. Bounds 1..3 give three children named "[1]", "[2]" and
            // "[3]", and an upper bound below the lower bound gives none. Elements are built
            // without a variable, so they carry no variable attributes.
            for (int i = lowerBound; i <= upperBound; ++i)
            {
                IArrayType iArray = type as IArrayType;
                Debug.Assert(iArray != null && iArray.Base != null);
                TypeNode child = this.CreateTypeNodeByType(atn, iArray.Base, stLibraryId);
                child.Name = "[" + i + "]";
                atn.AddChild(child);
            }
            m_RecursiveAttrStack.PopAttributesIfRecursive(iVar);
            return atn;
        }

        /// <summary>
        /// Converts IEC constant text to a .NET value of the width that matches the type class.
        /// Integer and real classes go through the converter and then a .NET Parse of its result,
        /// so an out-of-range value, such as 300 for SINT, throws and yields null.
        /// </summary>
        private object GetInitialValue(string stInitValue, TypeClass tc)
        {
            try
            {
                TypeClass tcInit = TypeClass.ANY;
                IConverterFromIEC cvtI = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                string sConst = stInitValue.ToString();
                object oValue = null;

                switch (tc)
                {
                    case TypeClass.SINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return SByte.Parse(oValue.ToString());
                    case TypeClass.INT: cvtI.GetInteger(sConst, out oValue, out tcInit); return Int16.Parse(oValue.ToString());
                    case TypeClass.DINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return Int32.Parse(oValue.ToString());
                    case TypeClass.LINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return Int64.Parse(oValue.ToString());
                    case TypeClass.BYTE:
                    case TypeClass.USINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return Byte.Parse(oValue.ToString());
                    case TypeClass.WORD:
                    case TypeClass.UINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return UInt16.Parse(oValue.ToString());
                    case TypeClass.DWORD:
                    case TypeClass.UDINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return UInt32.Parse(oValue.ToString());
                    case TypeClass.LWORD:
                    case TypeClass.ULINT: cvtI.GetInteger(sConst, out oValue, out tcInit); return UInt64.Parse(oValue.ToString());
                    case TypeClass.REAL: cvtI.GetReal(sConst, out oValue, out tcInit); return Single.Parse(oValue.ToString());
                    case TypeClass.LREAL: cvtI.GetReal(sConst, out oValue, out tcInit); return Double.Parse(oValue.ToString());
                    case TypeClass.BOOL: return cvtI.GetBoolean(sConst);
                    case TypeClass.ENUM:
                        // Keeps only the text after the last dot, so "Color.Red" gives "Red".
                        string[] arrEnum = sConst.Split('.');
                        if (arrEnum.Length > 0)
                            return arrEnum[arrEnum.Length - 1];
                        break;
                    case TypeClass.STRING: return cvtI.GetSingleByteString(sConst);
                    case TypeClass.WSTRING: return cvtI.GetDoubleByteString(sConst);
                }
            }
            catch { }

            // Reached after any exception, and for type classes with no case above.
            return null;
        }

        private TypeNode CreateBasicTypeNode(TypeNode parent, ITypeNodeType type, IVariable iVar, string stLibraryId)
        {
            string stName = iVar != null ? iVar.OrgName : string.Empty;

            object objInit = null;
			
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId);
			if (iVar != null)
            {
                // The initial value is read only when the variable has "UseInitValue".
                if (iVar.Initial != null && iVar.HasAttribute("UseInitValue"))
                    objInit = this.GetInitialValue(iVar.Initial.ToString(), type.Class);

				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar);
            }

            bool bExpressionAllowed = ExpressionAllowed(parent, iVar);
			BasicTypeNode btn = new BasicTypeNode(parent, stName, type, bExpressionAllowed, _ids, localizationInfo);
            // Nodes that allow expressions are left without a constant value.
            if (objInit != null && !bExpressionAllowed)
				btn.Value = objInit;
            this.AddAttributes(iVar, btn);
            return btn;
        }

        /// <summary>
        /// Expects a pointer to an array and types the node by the array's element type. iVar must
        /// not be null; CreatePointerTypeNode calls this only when a variable is present.
        /// </summary>
        private TypeNode CreateDynamicArrayNode(TypeNode parent, IType type, IVariable iVar, LocalizationInfo localizationInfo)
        {
            IPointerType iPointer = type as IPointerType;
            Debug.Assert(iPointer != null);
            IArrayType iArray = iPointer.Base as IArrayType;
            Debug.Assert(iArray != null);
            IType elemType = iArray.Base;
            Debug.Assert(elemType != null);
            TypeNodeType tnt = new TypeNodeType(elemType);
			DynamicArrayNode dan = new DynamicArrayNode(parent, tnt, iVar.OrgName, _ids, localizationInfo);
            AddAttributes(iVar, dan);
            return dan;
        }

        private TypeNode CreatePointerTypeNode(TypeNode parent, IType type, IVariable iVar, string stLibraryId)
        {
            string stName = string.Empty;
            bool bInAnimation = false;
            bool bIsDynamicArray = false;
			LocalizationInfo localizationInfo = new LocalizationInfo(stLibraryId);
			if (iVar != null)
            {
                stName = iVar.OrgName;
                // Animation comes either from the variable itself or from any enclosing recursive
                // "Animation" attribute.
                bInAnimation = iVar.HasAttribute("Animation") || m_RecursiveAttrStack.HasAttributeIfRecursive("Animation");
                // Whether this is a dynamic array is decided by the parent node's "DynamicArray"
                // attribute, not by the variable.
                bIsDynamicArray = parent != null && parent.Attributes.HasAttribute("DynamicArray");
				localizationInfo = LocalizationInfo.CreateFromVariable(stLibraryId, iVar);
            }
            if (bIsDynamicArray)
            {
                return CreateDynamicArrayNode(parent, type, iVar, localizationInfo);
            }
            else
            {
                IPointerType iPointer = type as IPointerType;
                Debug.Assert(iPointer != null && iPointer.Base != null);
                TypeNodeType tnt = new TypeNodeType(type);
				PointerTypeNode ptn = new PointerTypeNode(parent, stName, tnt, bInAnimation, _ids, localizationInfo);
                this.AddAttributes(iVar, ptn);
                m_RecursiveAttrStack.PushAttributesIfRecursive(iVar);
                // The attribute is checked on the node after the variable's attributes were
                // copied. A "DirectlyAssignable" pointer gets no child; any other pointer gets one
                // child for its target type.
                if (!ptn.Attributes.HasAttribute("DirectlyAssignable"))
                    ptn.AddChild(this.CreateTypeNodeByType(ptn, iPointer.Base, stLibraryId));
                m_RecursiveAttrStack.PopAttributesIfRecursive(iVar);
                return ptn;
            }
        }

        /// <summary>
        /// An alias signature is expected to hold exactly one variable. The node is built from that
        /// variable and then renamed to the declaring variable's name.
        /// </summary>
        private TypeNode CreateAliasTypeNode(TypeNode parent, IVariable declaringVar, ISignature signAlias, string stVarName, string stLibraryId)
        {
            Debug.Assert(signAlias.All.Length == 1);
            IVariable varOfAlias = signAlias.All[0];
            string[] parentAttrs = null;
            // Passes the alias's "DirectlyAssignable" on as an extra attribute, so an aliased
            // pointer becomes a basic node in CreateTypeNodeByVar.
            if (Array.IndexOf(signAlias.Attributes, "DirectlyAssignable") != -1)
                parentAttrs = new string[] { "DirectlyAssignable" };
            TypeNode tnType = CreateTypeNodeByVar(parent, varOfAlias, stLibraryId, parentAttrs);

            tnType.Name = stVarName;

            // This alias is forced to the string type and tagged with "Visu_TypeString".
            if (signAlias.Name == "VISU_TYPESTRING")
            {
                tnType.Type = TypeNodeType.StringType;
                tnType._Attributes.AddAttribute("Visu_TypeString");
            }

            // The declaring variable's localization replaces the one from the aliased variable,
            // and its attributes are added as well.
            if (declaringVar != null)
            {
				LocalizationInfo localizationInfo = LocalizationInfo.CreateFromVariable(tnType.LibraryId, declaringVar);
				tnType.LocalizationInfo = localizationInfo;
                AddAttributes(declaringVar, tnType);
            }

            return tnType;
        }
        private void CheckForDynamicArray(TypeNode[] tns, ISignature sign)
        {
            // Only signatures with "DynamicArray" that produced at least two nodes are passed on
            // for dynamic array detection.
            if (sign.HasAttribute("DynamicArray") && tns.Length >= 2)
            {
                PELTELOR.ElreVia.VisualElem.Utilities.CheckForDynamicArray(tns);
            }
        }
        
        private TypeNode[] CreateTypeNodesBySign(TypeNode parent, ISignature sign, bool bAddRootAttributes)
        {
            IVariable[] vars = AllVariablesFromSignature(sign);
            Debug.Assert(vars != null);
            ArrayList alTns = new ArrayList();
            for (int i = 0; i < vars.Length; i++)
            {
                // The signature's library path is used as the library id for all of its variables.
                TypeNode tn = CreateTypeNodeByVar(parent, vars[i], sign.LibraryPath);
                if (tn == null)
                    continue;
                alTns.Add(tn);
                // Root attributes are added only at the top level, where bAddRootAttributes is
                // true.
                if (bAddRootAttributes)
                {
                    AddRootAttributes(tn);
                }
            }
            TypeNode[] tns = new TypeNode[alTns.Count];
            alTns.CopyTo(tns);
            CheckForDynamicArray(tns, sign);
            return tns;
        }



        /// <summary>
        /// Returns null for array and pointer classes, so callers must handle a null node. Structs
        /// are built without a variable, and every other class becomes a basic node.
        /// </summary>
        internal TypeNode CreateTypeNodeByTypeNodeType(TypeNode parent, ITypeNodeType type, string stLibraryId)
        {
            switch (type.Class)
            {
                case TypeClass.STRUCT:
                    return this.CreateStructuredTypeNode(parent, type, null, stLibraryId);

                case TypeClass.ARRAY:
                    return null;

                case TypeClass.POINTER:
                    return null;
            }
            return this.CreateBasicTypeNode(parent, type, null, stLibraryId);
        }

        /// <summary>
        /// Used for array elements and pointer targets. No variable is passed, so node names stay
        /// empty unless the caller sets them.
        /// </summary>
        internal TypeNode CreateTypeNodeByType(TypeNode parent, IType type, string stLibraryId)
        {
            switch (type.Class)
            {
                case TypeClass.STRUCT:
                    TypeNodeType typStruct = new TypeNodeType(type);
                    return this.CreateStructuredTypeNode(parent, typStruct, null, stLibraryId);

                case TypeClass.ARRAY:
                    return this.CreateArrayTypeNode(parent, type, null, stLibraryId);

                case TypeClass.POINTER:
                    return this.CreatePointerTypeNode(parent, type, null, stLibraryId);
            }
            TypeNodeType typ = new TypeNodeType(type);
            return this.CreateBasicTypeNode(parent, typ, null, stLibraryId);
        }

        internal TypeNode CreateTypeNodeByVar(TypeNode parent, IVariable var, string stLibraryId)
        {
            return this.CreateTypeNodeByVar(parent, var, stLibraryId, null);
        }

        internal TypeNode CreateTypeNodeByVar(TypeNode parent, IVariable iVar, string stLibraryId, string[] additionalAttributes)
        {
            IType type = iVar.Type;
            string orgName = iVar.OrgName;
            TypeNode tn;
            switch (type.Class)
            {
                case TypeClass.STRUCT:
                    TypeNodeType typStruct = new TypeNodeType(type);
                    tn = CreateStructuredTypeNode(parent, typStruct, iVar, stLibraryId);
                    break;
                case TypeClass.POINTER:
                    // A pointer marked "DirectlyAssignable" on the variable, or through
                    // additionalAttributes, becomes a basic node tagged with that attribute, and
                    // its target is not expanded.
                    if (iVar.HasAttribute("DirectlyAssignable") || ( additionalAttributes != null && Array.IndexOf(additionalAttributes, "DirectlyAssignable")!=-1 ) )
                    {
                        tn = CreateBasicTypeNode(parent, new TypeNodeType(type), iVar, stLibraryId);
                        tn._Attributes.AddAttribute("DirectlyAssignable");
                    }
                    else
                        tn = CreatePointerTypeNode(parent, type, iVar, stLibraryId);
                    break;
                case TypeClass.ARRAY:
                    tn = CreateArrayTypeNode(parent, type, iVar, stLibraryId);
                    break;
                default:
                    TypeNodeType typ = new TypeNodeType(type);
                    tn = CreateBasicTypeNode(parent, typ, iVar, stLibraryId);
                    break;
            }
            return tn;
        }

        /// <summary>
        /// Depth-first pre-order search with a case-sensitive exact name match. It returns the
        /// first match at any depth, or null.
        /// </summary>
        private TypeNode FindChildNodeByName(TypeNode parent, string stName)
        {
            foreach (TypeNode tnAct in parent)
            {
                TypeNode tnFound = null;
                if (tnAct.Name != null && tnAct.Name == stName)
                {
                    tnFound = tnAct;
                }

                if (tnFound == null)
                {
                    tnFound = FindChildNodeByName(tnAct, stName);
                }

                if (tnFound != null)
                    return tnFound;
            }

            return null;
        }


        /// <summary>
        /// Returns whether expressions are allowed for the variable or for its parent node.
        /// </summary>
        /// <param name="tnparent"></param>
        /// <param name="iVar"></param>
        private bool ExpressionAllowed(TypeNode tnparent, IVariable iVar)
        {
            // The variable's own attributes are checked first. "Animation", or "ExpressionAllowed"
            // with an empty value or "True", gives true. Otherwise only the direct parent node is
            // checked by the same rule, so "ExpressionAllowed=False" on the variable still gives
            // true when the parent has "Animation".
            if( iVar!=null && ( iVar.HasAttribute("Animation") || 
                (     iVar.HasAttribute("ExpressionAllowed") && 
                (     iVar.GetAttributeValue("ExpressionAllowed") == String.Empty ||
                      string.Compare(iVar.GetAttributeValue("ExpressionAllowed"), "True", StringComparison.OrdinalIgnoreCase)==0 ) ) ) )
                return true;
            if( tnparent==null )      
                return false;

            return tnparent.Attributes.HasAttribute("Animation") || 
                ( tnparent.Attributes.HasAttribute("ExpressionAllowed") &&
                 ( tnparent.Attributes.GetAttributeValue("ExpressionAllowed") == String.Empty ||
                  string.Compare(tnparent.Attributes.GetAttributeValue("ExpressionAllowed"), "True", StringComparison.OrdinalIgnoreCase)==0 ) );
        }

        private bool InAnimation()
        {
            return m_RecursiveAttrStack.HasAttributeIfRecursive("Animation");
        }
		#endregion
        
        #region Helper methods
        private IVariable[] AllVariablesFromSignature(ISignature sign)
        {
            Debug.Assert(sign != null);
            ArrayList alVars = new ArrayList();
            // Function blocks start from their inputs, and programs and GVLs from all variables.
            // Any other POU type contributes no own variables before the function block step
            // below.
            if( sign.POUType==Operator.FB )
                alVars.AddRange(sign.Inputs);
            else if( sign.POUType==Operator.Program || sign.POUType==Operator.GVL )
                alVars.AddRange(sign.All);

            ArrayList alAll = new ArrayList();
            foreach (IVariable var in alVars)
            {
                // Drops variables marked "Storable" = "False"; variables without the attribute are
                // kept.
                if (!var.HasAttribute("Storable") || string.Compare(var.GetAttributeValue("Storable"), "False", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    alAll.Add(var);
                }
            }

            if (sign.POUType == Operator.FB)
            {
                // Function blocks also get non-system variables explicitly marked "Storable" =
                // "True".
                foreach (IVariable var in sign.All)
                {
                    if (!var.GetFlag(VarFlag.System) && var.HasAttribute("Storable") && String.Compare(var.GetAttributeValue("Storable"), "True", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        alAll.Add(var);
                    }
                }

            }

            //add base variables (inheritance)
            ISignature2 sig2 = sign as ISignature2;
            // Variables of the base signature are appended after the signature's own variables,
            // recursing up the inheritance chain.
            if (sig2 != null && sig2.BaseExpression != null)
            {
                ISignature2 baseSig = ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetBaseSignature(sig2);
                if (baseSig != null)
                {
                    IVariable[] baseVars = AllVariablesFromSignature(baseSig);
                    alAll.AddRange(baseVars);
                }
            }

            IVariable[] vars = new IVariable[alAll.Count];
            alAll.CopyTo(vars);
            return vars;
        }

        /// <summary>
        /// Adds each default only where the attribute is missing, so values taken from the variable
        /// or signature win.
        /// </summary>
        private void AddRootAttributes(TypeNode tn)
        {
            try
            {
                tn._Attributes.BeginAddAttributes();
                if (!tn._Attributes.HasAttribute("Editable"))
                    tn._Attributes.AddAttribute("Editable", "True");
                if (!tn._Attributes.HasAttribute("Storable"))
                    tn._Attributes.AddAttribute("Storable", "True");
                if (!tn._Attributes.HasAttribute("Visible"))
					tn._Attributes.AddAttribute("Visible", "True");
				if (!tn._Attributes.HasAttribute("VisibleChildren"))
					tn._Attributes.AddAttribute("VisibleChildren", "True");
            }
            finally
            {
                // Ends the add bracket in finally, so it is closed even when adding throws.
                tn._Attributes.EndAddAttributes();
            }
        }

        private void AddAttributes(IVariable iVar, TypeNode tn)
        {
            Debug.Assert(tn != null);
            if (iVar != null)
            {
                try
                {
                    tn._Attributes.BeginAddAttributes();
                    string[] attrs = iVar.Attributes;
                    foreach (string str in attrs)
                        tn._Attributes.AddAttribute(str, iVar.GetAttributeValue(str));
                }
                finally
                {
                    tn._Attributes.EndAddAttributes();
                }
                // The CRC id number is refreshed after the variable's attributes change. The
                // signature overload below does not do this.
                tn.UpdateCRCIdNumber();
            }
        }

        private void AddAttributes(ISignature sign, TypeNode tn)
        {
            Debug.Assert(tn != null);
            Debug.Assert(sign != null);
            try
            {
                tn._Attributes.BeginAddAttributes();
                foreach (string str in sign.Attributes)
                    tn._Attributes.AddAttribute(str, sign.GetAttributeValue(str));
            }
            finally
            {
                tn._Attributes.EndAddAttributes();
            }
        }
        #endregion
	}
}
