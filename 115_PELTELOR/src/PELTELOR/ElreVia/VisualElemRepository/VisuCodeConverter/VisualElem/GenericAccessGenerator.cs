/*
 * Emits target-language source text for generated visualization classes: a name-based dispatcher
 * to event-sink methods, methods that construct multiple-usage and animation instances, and a
 * generic setter that copies hashtable entries into members. Type nodes reach the emitters
 * flattened by GetBasicTypeNodesAndArrayTypeNodes, which first collects attached element instances
 * from the tree and then walks it depth first. Every emitter shares the converter context's single
 * indentation object, raising and lowering it in pairs, so each helper must leave the level as it
 * found it. AddTry and AddCatch bracket the emitted bodies and together change the level by zero.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem
{
    using System;
    using PELTELOR.ElreVia.Composer;
    using System.Collections.Generic;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode;

    /// <summary>
    /// Holds only static emitters; the protected constructor lets no outside code create an
    /// instance directly.
    /// </summary>
    internal abstract class GenericAccessGenerator
    {
        /// <summary>
        /// Builds two methods as text: ExecuteGeneric2, which lowercases the requested name and
        /// compares it against the EventSink2 attribute of each sub-signature, and ExecuteGeneric,
        /// which forwards to it. The emitted bool is the called method's result when a branch with
        /// inputs matches, otherwise false.
        /// </summary>
        internal static string GetGenericExecuteMethod(IConverterContext converterContext, ISignature signature)
        {
            StringBuilder sb = new StringBuilder();
            IIndentation indentation = converterContext.Indent;

            #region New Method with pointer parameters
            // The signature's last parameter comes from GetGlobalContextParameterDeclaration, so
            // generated callers pass the same global context that the invoked methods receive.
            sb.AppendLine(string.Format("{0}public bool {1}({2} stMethod, {3} htParameters, {4})", indentation.Indent, "ExecuteGeneric2", converterContext.TargetLanguageSpecials.NativeStringType, converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            AddTry(sb, indentation);
            // The requested name is lowercased once in the emitted code and each attribute value
            // is lowercased here, so the match ignores case on both sides.
            sb.Append(indentation.Indent).AppendLine(string.Format("stMethod = stMethod.{0}();", converterContext.TargetLanguageSpecials.StringToLowerMethod));
            if (null != signature.SubSignatures && 0 != signature.SubSignatures.Length)
            {
                // Starts as "if" and turns into "else if" only after an EventSink2 sub-signature
                // has been written, so sub-signatures without the attribute leave no gap in the
                // chain. For example, with A (no attribute), B ("OnClick") and C ("Reset"), the
                // output is if (...("onclick")) followed by else if (...("reset")).
                string stElse = "if";
                ISignature subSignature = null;

                for (int i = 0; i < signature.SubSignatures.Length; i++)
                {
                    subSignature = signature.SubSignatures[i];
                    if (true == subSignature.HasAttribute("EventSink2"))
                    {
                        sb.Append(indentation.Indent).AppendLine(string.Format("{0} (stMethod.{1}(\"{2}\"))", stElse, converterContext.TargetLanguageSpecials.StringEqualsMethod, subSignature.GetAttributeValue("EventSink2").ToLowerInvariant()));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();

                        #region MethodCalls with parameters
                        // A sub-signature with no inputs still gets a branch, but its block stays
                        // empty, so a match falls out of the chain and the emitted method returns
                        // false.
                        if (null != subSignature.AllInputs && 0 != subSignature.AllInputs.Length)
                        {
                            IDataType dataType = null;
                            StringBuilder sbParameters = new StringBuilder();
                            int nParCount = 0;
                            for (int j = 0; j < subSignature.AllInputs.Length; j++)
                            {
                                // Inputs whose names begin with "__" are not read from the
                                // hashtable and are not passed. If every input is skipped, the
                                // call still goes out with only the global context argument.
                                if (false == subSignature.AllInputs[j].Name.StartsWith("__"))
                                {
                                    dataType = converterContext.DataTypeFactory.GetDataType(subSignature.AllInputs[j].Type);
                                    nParCount++;
                                    // Each kept input becomes a typed local, param1, param2 and so
                                    // on, cast from the hashtable entry keyed by the input's
                                    // lowercased name. nParCount is raised before use, so
                                    // numbering starts at 1 and matches the names appended to
                                    // sbParameters.
                                    sb.Append(indentation.Indent).AppendLine(string.Format("{0} param{1} = ({0})htParameters{2}\"{3}\"{4};", dataType.GetCode(converterContext), nParCount, converterContext.TargetLanguageSpecials.HashtableAccessPrefix, subSignature.AllInputs[j].Name.ToLowerInvariant(), converterContext.TargetLanguageSpecials.HashtableAccessSuffix));
                                    sbParameters.Append(string.Format("param{0}, ", nParCount));
                                }
                            }
                            // sbParameters holds "param1, param2, " at this point and is handed to
                            // AddGlobalContextParameter before it becomes the argument list of the
                            // emitted return.
                            converterContext.Utilities.AddGlobalContextParameter(sbParameters, converterContext, false);
                            sb.Append(indentation.Indent).AppendLine(string.Format("return {0}({1});", converterContext.IdentifierGenerator.GetNormalizedIdentifier(subSignature.Name, IdentifierType.Method), sbParameters.ToString()));
                        }
                        #endregion

                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                        stElse = "else if";
                    }
                }
            }
            // Closes the try opened above. Any exception in the emitted dispatch is caught and
            // printed, and execution then reaches the emitted return false.
            AddCatch(sb, indentation, converterContext, null);
            sb.Append(indentation.Indent).AppendLine("return false;");
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
            #endregion
            #region Old Method
            // The void variant drops the bool result and passes the literal name GlobalContext as
            // the third argument.
            sb.AppendLine(string.Format("{0}public void {1}({2} stMethod, {3} htParameters, {4})", indentation.Indent, "ExecuteGeneric", converterContext.TargetLanguageSpecials.NativeStringType, converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            sb.Append(indentation.Indent).AppendLine(string.Format(" {0}(stMethod, htParameters, GlobalContext);", "ExecuteGeneric2"));
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
            #endregion
            
            return sb.ToString();
        }

        /// <summary>
        /// Emits CreateMultipleUsageInstances, which constructs the root instance of each
        /// multiple-usage node whose CRC id appears as a key in the values hashtable. With no type
        /// node tree, the emitted method has an empty body.
        /// </summary>
        internal static string GetCreateMultipleUsageInstanceMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, ISignature signature)
        {
            StringBuilder sb = new StringBuilder();
            IIndentation indentation = converterContext.Indent;

            sb.AppendLine(string.Format("{0}public {1} void {2}({3} values, {4})", indentation.Indent, stVirtualModifier, "CreateMultipleUsageInstances", converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            if (null != typeNodeTree)
            {
                // The ANY data type only wraps the numeric key literal into the target's object
                // form through GetObjectVariable.
                IDataType dtHashtableKey = converterContext.DataTypeFactory.GetDataType(TypeClass.ANY);
                // The key local is declared outside the emitted try, so it stays in scope for the
                // whole method body.
                sb.Append(indentation.Indent).AppendLine(string.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));

                AddTry(sb, indentation);
                ITypeNode[] typeNodeList = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, null);
                // Maps a normalized variable identifier to the type code used to construct it.
                // Root instance names from TypeNodeUtilities are looked up here, so both sides
                // must use the same normalization.
                Dictionary<string, string> htMultipleUsageTypeNodes = new Dictionary<string,string>();
                string stComparePath;
                string stType = null;


                #region Hold multiple usage context objects
                IUtilities utilities = converterContext.Utilities;
                IUtilities2 utilities2 = utilities as IUtilities2;
                
                // Variables come from the signature first and then from each base signature.
                // Because only the first occurrence of a name is kept, a derived declaration wins
                // over a base one with the same identifier.
                foreach (IVariable itVariable in GetAllSignatureVariables(signature, converterContext.CompileContext))
                {
                    stComparePath = converterContext.IdentifierGenerator.GetNormalizedIdentifier(itVariable.OrgName, IdentifierType.Variable);
                    bool bValueInputHelperType = false;
                    
                    // When the utilities also implement IUtilities2, the signature-aware overloads
                    // decide whether the type is overridden and which type it becomes. Otherwise
                    // the older overloads without a signature are used.
                    if (null != utilities2)
                    {
                        if (utilities2.IsExplicitlyOverridenDatatype(converterContext, itVariable, signature))
                        {
                            bValueInputHelperType = true;
                            stType = utilities2.GetDataType(converterContext, itVariable, signature);
                        }
                    }
                    else
                    {
                        if (utilities.IsExplicitlyOverridenDatatype(converterContext, itVariable))
                        {
                            bValueInputHelperType = true;
                            stType = utilities.GetDataType(converterContext, itVariable);
                        }
                    }
                    // Without an explicit override, the declared variable type's own code is used.
                    if (false == bValueInputHelperType)
                    {
                        stType = converterContext.DataTypeFactory.GetDataType(itVariable.Type).GetCode(converterContext);
                    }
                    if (false == htMultipleUsageTypeNodes.ContainsKey(stComparePath))
                    {
                        htMultipleUsageTypeNodes.Add(stComparePath, stType);
                    }
                }
                string stRootNodeInstanceName = null;
                string stGlobalContextParameter = converterContext.Utilities.GetGlobalContextParameter(converterContext, false);
                int nIndex;
                
                for (nIndex = 0; nIndex < typeNodeList.Length; nIndex++)
                {
                    if (TypeNodeUtilities.BelongsToMultipleUsageNode(typeNodeList[nIndex]))
                    {
                        // Turns the CRC id into a long literal; an id of 1234 gives 1234L, which
                        // is then wrapped for use as a hashtable key.
                        sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", dtHashtableKey.GetObjectVariable(converterContext, string.Format("{0}L", typeNodeList[nIndex].CRCIdNumber))));
                        sb.Append(indentation.Indent).AppendLine(string.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();
                        stRootNodeInstanceName = TypeNodeUtilities.GetRootNodeInstanceName(converterContext, typeNodeList[nIndex]);
                        stType = string.Empty;
                        // If the root instance name has no entry in the map, the emitted if block
                        // stays empty and nothing is constructed for that key.
                        if (htMultipleUsageTypeNodes.ContainsKey(stRootNodeInstanceName))
                        {
                            stType = htMultipleUsageTypeNodes[stRootNodeInstanceName];
                            sb.Append(indentation.Indent).AppendLine(string.Format("{0} = new {1}({2});", stRootNodeInstanceName, stType, stGlobalContextParameter));
                        }
                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                    }
                }
                #endregion

                AddCatch(sb, indentation, converterContext, null);
            }
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
            
            return sb.ToString();
        }

        /// <summary>
        /// Walks the base-signature chain and collects variables, most derived first. The walk
        /// stops at BaseSignatureId -1 or when GetSignatureById returns null. The asserts run only
        /// in debug builds.
        /// </summary>
        private static IEnumerable<IVariable> GetAllSignatureVariables(ISignature signature, ICompileContext comcon)
        {
            System.Diagnostics.Debug.Assert(null != signature, "sign != null");
            System.Diagnostics.Debug.Assert(null != comcon, "comcon != null");
            List<IVariable> res = new List<IVariable>();

            while (null != signature)
            {
                res.AddRange(signature.All);

                if (-1 == signature.BaseSignatureId)
                {
                    signature = null;
                }
                else
                {
                    signature = comcon.GetSignatureById(signature.BaseSignatureId);
                }
            }
            return res;
        }

        /// <summary>
        /// Emits CreateAnimationInstances. For each animation node whose CRC id is present in
        /// values, it constructs the node's parent instance, but only when that instance is still
        /// null. Types come from the Animation entries of a PointerVarCollection built from the
        /// signature.
        /// </summary>
        internal static string GetCreateAnimationInstanceMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, ISignature signature)
        {
            StringBuilder sb = new StringBuilder();
            IIndentation indentation = converterContext.Indent;

            sb.AppendLine(string.Format("{0}public {1} void {2}({3} values, {4})", indentation.Indent, stVirtualModifier, "CreateAnimationInstances", converterContext.TargetLanguageSpecials.HashtableType, converterContext.Utilities.GetGlobalContextParameterDeclaration(converterContext, false)));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            if (null != typeNodeTree)
            {
                IDataType dtHashtableKey = converterContext.DataTypeFactory.GetDataType(TypeClass.ANY);
                sb.Append(indentation.Indent).AppendLine(string.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));

                AddTry(sb, indentation);
                ITypeNode[] typeNodeList = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, null);
                string stType = null;

                PointerVarCollection pvcAnimation = new PointerVarCollection(signature, converterContext, "Animation");

                string stGlobalContextParameter = converterContext.Utilities.GetGlobalContextParameter(converterContext, false);
                int nIndex;

                for (nIndex = 0; nIndex < typeNodeList.Length; nIndex++)
                {
                    if (TypeNodeUtilities.BelongsToAnimationNode(typeNodeList[nIndex]))
                    {
                        sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", dtHashtableKey.GetObjectVariable(converterContext, string.Format("{0}L", typeNodeList[nIndex].CRCIdNumber))));
                        sb.Append(indentation.Indent).AppendLine(string.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();

                        string parentNodeName = TypeNodeUtilities.GetAnimationParentNodeInstanceName(converterContext, typeNodeList[nIndex]);
                        // The emitted null check keeps an existing parent instance from being
                        // replaced when several animation nodes share it and several of their keys
                        // are present.
                        sb.Append(indentation.Indent).AppendLine(string.Format("if (null == {0})", parentNodeName));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();

                        stType = string.Empty;
                        // If no Animation type is known for the parent name, the emitted
                        // null-check block stays empty.
                        if (pvcAnimation.TryGetType(parentNodeName, out stType))
                        {
                            sb.Append(indentation.Indent).AppendLine(string.Format("{0} = new {1}({2});", parentNodeName, stType, stGlobalContextParameter));
                        }

                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                    }
                }
                AddCatch(sb, indentation, converterContext, null);
            }
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");

            return sb.ToString();
        }

        protected GenericAccessGenerator()
        {
        }
        
        /// <summary>
        /// Uses EnumInfo when the node implements IBasicTypeNode3. Otherwise it treats the node as
        /// an enum when it has at least one enum value.
        /// </summary>
        private static bool IsEnumTypeNode(IBasicTypeNode node)
        {
            System.Diagnostics.Debug.Assert(null != node);
            IBasicTypeNode3 node3 = node as IBasicTypeNode3;
            if (null != node3)
                return null != node3.EnumInfo;
            return 0 != node.EnumValues.Length;
        }

        internal static string GetSetterMethod(IConverterContext converterContext, ITypeNodeTree typeNodeTree, string stVirtualModifier, IVariableDeclaration variableDeclaration, string stLibraryPath)
        {
            StringBuilder sb = new StringBuilder();
            IIndentation indentation = converterContext.Indent;

            sb.AppendLine(string.Format("{0}public {1} void {2}({3} values)", indentation.Indent, stVirtualModifier, "SetValuesGeneric", converterContext.TargetLanguageSpecials.HashtableType));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            if (null != typeNodeTree)
            {
                IDataType dtHashtableKey = converterContext.DataTypeFactory.GetDataType(TypeClass.ANY);
                sb.Append(indentation.Indent).AppendLine(string.Format("{0} key = null;", converterContext.TargetLanguageSpecials.ObjectType));
                // Key and value are declared before the emitted try because the catch message
                // built below prints both of them.
                sb.Append(indentation.Indent).AppendLine(string.Format("{0} value = null;", converterContext.TargetLanguageSpecials.ObjectType));

                AddTry(sb, indentation);
                ITypeNode[] typeNodeList = GetBasicTypeNodesAndArrayTypeNodes(converterContext, typeNodeTree, variableDeclaration);
                IDataType dataType = null;
                string stAssignmentExpression = null;
                ITypeNode validTypeNodeForConversion = null;
                for (int i = 0; i < typeNodeList.Length; i++)
                {
                    // Nodes marked TypeAssignDest or SizeAssignDest produce no code at all, not
                    // even a key check.
                    if (false == typeNodeList[i].Attributes.HasAttribute("TypeAssignDest") && false == typeNodeList[i].Attributes.HasAttribute("SizeAssignDest"))
                    {
                        if (typeNodeList[i].Attributes.HasAttribute("VariableUsingConversion"))
                        {
                            // Remembers the latest node marked VariableUsingConversion, so that a
                            // later node carrying VariableForConversion can take its key from it.
                            validTypeNodeForConversion = typeNodeList[i];
                        }
                        dataType = converterContext.DataTypeFactory.GetDataType(typeNodeList[i].Type.Class);
                        // Nodes marked as a complex-element init provider are cast to
                        // IComplexElementCall instead of going through their data type's cast.
                        if (true == typeNodeList[i].Attributes.HasAttribute("visucodeconversion_complexelement_initprovider"))
                        {
                            stAssignmentExpression = string.Format("({0})value", converterContext.Utilities.GetFullyQualified(converterContext, "PELTELOR.ElreVia.VisuGenerated", "IComplexElementCall"));
                        }
                        else
                        {
                            stAssignmentExpression = dataType.GetObjectCast(converterContext, new TypeNodeTypeInformation(typeNodeList[i], stLibraryPath), "value");
                        }
                        // The fallbacks below are else-if branches tried in order, so an ANY_INT
                        // basic node that is not an enum keeps an empty expression and never
                        // reaches the dynamic-array case.
                        if (string.IsNullOrEmpty(stAssignmentExpression))
                        {
                            // is a local variable
                            if (typeNodeList[i] is TypeNode.LocalVarTypeNode)
                            {
                                stAssignmentExpression = ((TypeNode.LocalVarTypeNode)typeNodeList[i]).GetObjectCast("value");
                            }
                            // enumeration
                            else if (typeNodeList[i].Type.Class == TypeClass.ANY_INT && typeNodeList[i] is IBasicTypeNode)
                            {
                                IBasicTypeNode basicTypeNode = (IBasicTypeNode)typeNodeList[i];
                                if (true == IsEnumTypeNode(basicTypeNode))
                                    stAssignmentExpression = HandleEnum(converterContext, basicTypeNode, stLibraryPath);
                            }
                            // fixed size array
                            else if (typeNodeList[i].Type.Class == TypeClass.FIXED_ARRAY)
                            {
                                stAssignmentExpression = GetArrayAssignmentExpression(converterContext, typeNodeList[i], stLibraryPath);
                            }
                            // dynamic array, cannot check type class, so check if it is a dynamic array node
                            else if (typeNodeList[i] is IDynamicArrayNode && typeNodeList[i].Type.Class == TypeClass.ANY_INT)
                            {
                                // Dynamic array nodes report ANY_INT as their class, so a generic
                                // ARRAY type is built with the node's type name, uppercased, as
                                // its base type.
                                IArray dynamicArray = (IArray) converterContext.DataTypeFactory.GetDataType(TypeClass.ARRAY);
                                dynamicArray.BaseType = typeNodeList[i].Type.Name.ToUpperInvariant();
                                stAssignmentExpression = dynamicArray.GetObjectCast(converterContext, new TypeNodeTypeInformation(typeNodeList[i], stLibraryPath), "value");
                            }
                            // array
                            else if (typeNodeList[i] is IArrayTypeNode)
                            {
                                stAssignmentExpression = GetArrayAssignmentExpression(converterContext, typeNodeList[i], stLibraryPath);
                            }
                            // attached element instance support
                            else if (typeNodeList[i] is IStructuredTypeNode)
                            {
                                IConverterContext3 ctx3 = converterContext as IConverterContext3;
                                if (null == ctx3)
                                {
                                    converterContext.AddError(Strings.NoConverterContext3AttachedElementInstances_Error, ErrorId.GeneralExceptionError);
                                }
                                else
                                {
                                    string attachedInstanceType = typeNodeList[i].Type.Name;
                                    string[] typeNameParts = attachedInstanceType.Split('.');
                                    string typeFullyQualifiedName = null;

                                    switch (typeNameParts.Length)
                                    {
                                        case 1:
                                            typeFullyQualifiedName = ctx3.GetFullyQualifiedName(stLibraryPath, attachedInstanceType);
                                            break;
                                        case 2:
                                            typeFullyQualifiedName = ctx3.GetFullyQualifiedName(typeNameParts[0], typeNameParts[1]);
                                            break;
                                        default:
                                            string message = string.Format(Strings.TooComplexNamespace_Error, attachedInstanceType);
                                            converterContext.AddError(message, ErrorId.GeneralExceptionError);
                                            break;
                                    }
                                    if (null != typeFullyQualifiedName)
                                    {
                                        stAssignmentExpression = string.Format("({0})value", typeFullyQualifiedName);
                                    }
                                }
                            }
                        }

                        // for converting special datatypes, the correct variable is needed in front of the TypeNode-Id
                        // first the ID of the previous TypeNode must be checked
                        // if not, it continues as normal
                        if (typeNodeList[i].Attributes.HasAttribute("VariableForConversion"))
                        {
                            // When the remembered conversion node's Name equals this attribute
                            // value, the key becomes that node's CRC id plus 17, written as a
                            // plain literal; an id of 100 gives key = 117L. In every other case
                            // the node's own id is used.
                            string stVariableForConversion = typeNodeList[i].Attributes.GetAttributeValue("VariableForConversion");
                            if (null != validTypeNodeForConversion)
                            {
                                if (validTypeNodeForConversion.Name == stVariableForConversion)
                                {
                                    long nID = validTypeNodeForConversion.CRCIdNumber + 17L;
                                    string stCorrectID = string.Format("{0}L", nID);
                                    sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", stCorrectID));
                                }
                                else
                                {
                                    sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", dtHashtableKey.GetObjectVariable(converterContext, string.Format("{0}L", typeNodeList[i].CRCIdNumber))));
                                }
                            }
                            else
                            {
                                sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", dtHashtableKey.GetObjectVariable(converterContext, string.Format("{0}L", typeNodeList[i].CRCIdNumber))));
                            }
                            // Cleared after any VariableForConversion node, whether it matched or
                            // not, so a remembered node serves at most one following node.
                            validTypeNodeForConversion = null;
                        }
                        else
                        {
                            sb.Append(indentation.Indent).AppendLine(string.Format("key = {0};", dtHashtableKey.GetObjectVariable(converterContext, string.Format("{0}L", typeNodeList[i].CRCIdNumber))));
                        }
                        sb.Append(indentation.Indent).AppendLine(string.Format("if (values.{0}(key))", converterContext.TargetLanguageSpecials.HashtableContainsKeyMethod));
                        sb.Append(indentation.Indent).AppendLine("{");
                        indentation.IncrementIndentation();
                        // HashtableAccessPrefix and HashtableAccessSuffix enclose the key, giving
                        // the target language's indexer syntax for the lookup.
                        sb.Append(indentation.Indent).AppendLine(string.Format("value = values{0}key{1};", converterContext.TargetLanguageSpecials.HashtableAccessPrefix, converterContext.TargetLanguageSpecials.HashtableAccessSuffix));
                        // test if the node or one of its parents is a string target,
                        // because it is initialized directly with string values
                        sb.Append(indentation.Indent);
                        ITypeNode parentTypeNode = typeNodeList[i];
                        // Climbs from the node toward the root and stops at the first node
                        // carrying the string-target attribute. If none carries it, the walk ends
                        // at the root and the attribute check below fails.
                        while (!parentTypeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_stringtarget") &&
                            null != parentTypeNode.Parent)
                        {
                            parentTypeNode = parentTypeNode.Parent;
                        }
                        if (parentTypeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_stringtarget"))
                        {
                            // The string target replaces only the last segment of the node's path.
                            // With path a.b.text and a target whose normalized name is caption,
                            // the emitted line is a.b.caption = (string type)value.
                            string stPathCopy = TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNodeList[i]);

                            // since parentTypeNode works with identifiers, we must also convert candidates here
                            string[] pathParts = stPathCopy.Split('.');
                            if ((null != pathParts) && (0 != pathParts.Length))
                            {
                                string stNormalizedIdentifier = parentTypeNode.Attributes.GetAttributeValue("visucodeconversion_genericsetter_stringtarget");
                                stNormalizedIdentifier = converterContext.IdentifierGenerator.GetNormalizedIdentifier(stNormalizedIdentifier, IdentifierType.Variable);
                                pathParts[pathParts.Length - 1] = stNormalizedIdentifier;
                                stPathCopy = string.Join(".", pathParts);
                            }

                            sb.AppendLine(string.Format("{0} = ({1})value;", stPathCopy, converterContext.TargetLanguageSpecials.NativeStringType));

                            // The same parent path, with the last segment set to the
                            // visual-element name, receives this, so the sibling member refers
                            // back to the generated object.
                            if (parentTypeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_visualelement"))
                            {
                                string stNormalizedIdentifier = parentTypeNode.Attributes.GetAttributeValue("visucodeconversion_genericsetter_visualelement");
                                stNormalizedIdentifier = converterContext.IdentifierGenerator.GetNormalizedIdentifier(stNormalizedIdentifier, IdentifierType.Variable);
                                pathParts[pathParts.Length - 1] = stNormalizedIdentifier;
                                stPathCopy = string.Join(".", pathParts);
                                sb.Append(indentation.Indent).AppendLine(string.Format("{0} = this;", stPathCopy));
                            }

                            // With the last segment swapped again, an initialized-flag sibling is
                            // set to false after a new string arrives.
                            if (parentTypeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_initializedflag"))
                            {
                                string stNormalizedIdentifier = parentTypeNode.Attributes.GetAttributeValue("visucodeconversion_genericsetter_initializedflag");
                                stNormalizedIdentifier = converterContext.IdentifierGenerator.GetNormalizedIdentifier(stNormalizedIdentifier, IdentifierType.Variable);
                                pathParts[pathParts.Length - 1] = stNormalizedIdentifier;
                                stPathCopy = string.Join(".", pathParts);
                                sb.Append(indentation.Indent).AppendLine(string.Format("{0} = false;", stPathCopy));
                            }
                        }
                        else if (string.IsNullOrEmpty(stAssignmentExpression))
                        {
                            // Nodes without an expression still get a key check but emit only a
                            // comment naming their complete path, so the value is read and then
                            // dropped.
                            sb.AppendLine(string.Format("// TODO {0}", typeNodeList[i].CompletePath));
                        }
                        else
                        {
                            sb.AppendLine(string.Format("{0} = {1};", TypeNodeUtilities.GetBasicTypeNodePath(converterContext, typeNodeList[i]), stAssignmentExpression));
                        }

                        indentation.DecrementIndentation();
                        sb.Append(indentation.Indent).AppendLine("}");
                    }
                }
                // Built as target-language source text, so the generated catch prints the failing
                // key and value before the stack trace.
                string stOptionalInformation = "\"Invalid assignment: id = \" + key + \", value = \" + value";
                AddCatch(sb, indentation, converterContext, stOptionalInformation);
            }
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
            
            return sb.ToString();
        }

        /// <summary>
        /// Picks a branch from the node's type name. A name containing ARRAY uses the base type
        /// after " OF "; ARRAY [0..9] OF INT gives INT. Nodes marked ieccodeconversion_array use
        /// the text after " TO ". A name starting with "POINTER TO " is handed to HandlePointer.
        /// Otherwise the result is null.
        /// </summary>
        private static string GetArrayAssignmentExpression(IConverterContext converterContext, ITypeNode basicTypeNode, string stLibraryPath)
        {
            int nIndex = 0;
            string stAssignmentExpression = null;
            string stBaseType = null;
            // fixed array ?
            if (-1 != basicTypeNode.Type.Name.ToUpperInvariant().IndexOf("ARRAY"))
            {
                nIndex = basicTypeNode.Type.Name.ToUpperInvariant().IndexOf(" OF ");
                stBaseType = basicTypeNode.Type.Name.Substring(nIndex + " OF ".Length).ToUpperInvariant();
                IArray array = (IArray)converterContext.DataTypeFactory.GetDataType(TypeClass.ARRAY);
                array.BaseType = stBaseType;
                stAssignmentExpression = array.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
            }
            // old variable length array support
            else if (true == basicTypeNode.Attributes.HasAttribute("ieccodeconversion_array"))
            {
                nIndex = basicTypeNode.Type.Name.ToUpperInvariant().IndexOf(" TO ");
                stBaseType = basicTypeNode.Type.Name.Substring(nIndex + " TO ".Length).ToUpperInvariant();
                IArray array = (IArray)converterContext.DataTypeFactory.GetDataType(TypeClass.ARRAY);
                array.BaseType = stBaseType;
                stAssignmentExpression = array.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
            }
            else if (basicTypeNode.Type.Name.StartsWith("POINTER TO "))
            {
                string stReferencedType = basicTypeNode.Type.Name.Substring("POINTER TO ".Length).ToUpperInvariant();
                stAssignmentExpression = HandlePointer(converterContext, basicTypeNode, stReferencedType, stLibraryPath);
            }

            return stAssignmentExpression;
        }

        /// <summary>
        /// Adds nodes depth first, in pre-order, which fixes the order of the emitted setter
        /// statements. Basic, array and dynamic array nodes are added and not descended into. Other
        /// nodes are searched through their children.
        /// </summary>
        private static void AddBasicTypeNodesAndArrayTypeNodes(ITypeNode typeNode, List<ITypeNode> basicTypeNodesAndArrayTypeNodes, Dictionary<string, string> htAttachedElementInstances)
        {
            // if it is a basictypenode or a arraytypenode, add it to the list
            if (typeNode is IBasicTypeNode || typeNode is IArrayTypeNode || typeNode is IDynamicArrayNode)
            {
                // and if it shall not be ommitted
                if (false == typeNode.Attributes.HasAttribute("ieccodeconversion_omit_conversion") ||
                    // but if it has the visucodeconversion_genericsetter_stringtarget attribute, it shall be taken as well 
                    // because it is a string and it is really used
                    typeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_stringtarget"))
                {
                    basicTypeNodesAndArrayTypeNodes.Add(typeNode);
                }
            }
            else
            {
                // attached element instance support
                string stAttachedInstanceType = null;
                // A structured node is added only when a sibling's AttachedInstanceType and
                // AttachedInstanceVariable attributes produced its complete path in the map.
                if (typeNode is IStructuredTypeNode && htAttachedElementInstances.TryGetValue(typeNode.CompletePath, out stAttachedInstanceType))
                {
                    basicTypeNodesAndArrayTypeNodes.Add(typeNode);
                }

                // A childless structured node under a pointer node adds that pointer node, so a
                // pointer-typed member gets a setter entry even without children. It can then be
                // resolved through the POINTER TO branch.
                if (typeNode is IStructuredTypeNode &&
                    typeNode.ChildCount == 0 &&
                    null != typeNode.Parent &&
                    typeNode.Parent is IPointerTypeNode)
                {
                    basicTypeNodesAndArrayTypeNodes.Add(typeNode.Parent);
                }

                // do the same as before with the child nodes, if they have no pragma ommit conversion
                if (false == typeNode.Attributes.HasAttribute("ieccodeconversion_omit_conversion") ||
                    // but if it has the visucodeconversion_genericsetter_stringtarget attribute, it shall be taken as well 
                    // because it is a string and it is really used
                       typeNode.Attributes.HasAttribute("visucodeconversion_genericsetter_stringtarget"))
                {
                    for (int nIndex = 0; nIndex < typeNode.ChildCount; nIndex++)
                    {
                        AddBasicTypeNodesAndArrayTypeNodes(typeNode.GetChild(nIndex), basicTypeNodesAndArrayTypeNodes, htAttachedElementInstances);
                    }
                }
            }
        }

        /// <summary>
        /// Records, for every basic node carrying both attached-instance attributes, the sibling
        /// path named by AttachedInstanceVariable together with its type. Non-basic nodes are only
        /// searched through their children.
        /// </summary>
        private static void CollectAttachedElementInstances(ITypeNode typeNode, Dictionary<string, string> htAttachedElementInstances)
        {
            // if it is a BasicTypeNode, work directly with the attributes
            if (typeNode is IBasicTypeNode)
            {
                if (typeNode.Attributes.HasAttribute("AttachedInstanceType") &&
                    typeNode.Attributes.HasAttribute("AttachedInstanceVariable"))
                {
                    // calculate path of attachedelementinstance
                    string stAttachedInstanceVariable = typeNode.Attributes.GetAttributeValue("AttachedInstanceVariable");

                    // change last part of completepath instead of changing the string
                    // this prevents problems with renamed variables, which only works by using the completepath with the last identifier replaced by the variable name
                    string stPathCopy = typeNode.CompletePath;
                    string[] pathParts = stPathCopy.Split('.');
                    // With complete path Vis.elem.kind and AttachedInstanceVariable inst, the
                    // stored key is Vis.elem.inst.
                    pathParts[pathParts.Length - 1] = stAttachedInstanceVariable;
                    stPathCopy = string.Join(".", pathParts);

                    string stAttachedInstanceType = typeNode.Attributes.GetAttributeValue("AttachedInstanceType");

                    // Dictionary.Add throws if two nodes produce the same path.
                    htAttachedElementInstances.Add(stPathCopy, stAttachedInstanceType);
                }
            }
            else
            {
                // if it is not a BasicTypeNode, calling it recursive covers two scenarios
                // 1: it has no children, than nothing 
                // 2: it has children, than we try again
                int nChildCount = typeNode.ChildCount;
                for (int i = 0; i < nChildCount; i++)
                {
                    CollectAttachedElementInstances(typeNode.GetChild(i), htAttachedElementInstances);
                }
            }
        }

        /// <summary>
        /// Both passes run over the top-level nodes, and the collection pass finishes before any
        /// node is added. A structured node can therefore find its attached-instance entry even
        /// when the declaring sibling comes after it in the tree.
        /// </summary>
        private static ITypeNode[] GetBasicTypeNodesAndArrayTypeNodes(IConverterContext converterContext, ITypeNodeTree typeNodeTree, IVariableDeclaration variableDeclaration)
        {
            List<ITypeNode> basicTypeNodesAndArrayTypeNodes = new List<ITypeNode>();
            if (null != typeNodeTree)
            {
                // must collect attached element instances, because they are used further down in AddBasicTypeNodesAndArrayTypeNodes(...)
                Dictionary<string, string> htAttachedElementInstances = new Dictionary<string, string>();
                foreach (ITypeNode typeNode in typeNodeTree.TypeNodes)
                {
                    CollectAttachedElementInstances(typeNode, htAttachedElementInstances);
                }
                
                foreach (ITypeNode typeNode in typeNodeTree.TypeNodes)
                {
                    AddBasicTypeNodesAndArrayTypeNodes(typeNode, basicTypeNodesAndArrayTypeNodes, htAttachedElementInstances);
                }
            }

            // Only the setter passes a declaration. The instance-creation emitters pass null and
            // never get the input or child-element nodes appended at the end.
            if (null != variableDeclaration)
            {
                AddInputFunctionBlock(converterContext, basicTypeNodesAndArrayTypeNodes, variableDeclaration);
                AddChildElementsListFunctionBlock(converterContext, basicTypeNodesAndArrayTypeNodes, variableDeclaration);
            }

            ITypeNode[] typeNodeArray = new ITypeNode[basicTypeNodesAndArrayTypeNodes.Count];
            basicTypeNodesAndArrayTypeNodes.CopyTo(typeNodeArray);
            return typeNodeArray;
        }
        
        /// <summary>
        /// Returns the first declared variable whose Var has the attribute. It returns null when
        /// the declaration, its list or every match is missing, and it skips entries whose Var is
        /// null.
        /// </summary>
        private static IVar FindVariable(IVariableDeclaration variableDeclaration, string attribute)
        {
            IVar var = null;
            if ((null != variableDeclaration) && (null != variableDeclaration.Variables))
            {
                List<IVar> list = variableDeclaration.Variables;
                int i=0;
                bool found = false;
                while ((found == false) && (i<list.Count))
                {
                    if ((null != list[i].Var) && (list[i].Var.HasAttribute(attribute)))
                    {
                        found = true;
                        var = list[i];
                    }
                    else
                        i++;
                }
            }
            return var;
        }
        
        private static void AddInputFunctionBlock(IConverterContext converterContext, List<ITypeNode> list, IVariableDeclaration variableDeclaration)
        {
            IVar varInputVariable = FindVariable(variableDeclaration, "Input");

            if (varInputVariable != null)
            {
                // The input function block is wrapped as a pointer-variable node with a fixed id,
                // and the setter emits that id as its hashtable key.
                TypeNode.LocalVarTypeNode typeNode = new PointerVarTypeNode(converterContext, varInputVariable, 9223372036854775793L);
                list.Add(typeNode);
            }
        }

        /// <summary>
        /// Adds one node per component of the ChildElementsList struct, each keyed by the CRC id
        /// stored in its attribute. A component without the attribute, or a variable whose type is
        /// not a struct, is reported as an error instead of being added.
        /// </summary>
        private static void AddChildElementsListFunctionBlock(IConverterContext converterContext, List<ITypeNode> list, IVariableDeclaration variableDeclaration)
        {
            IVar varChildElementsList = FindVariable(variableDeclaration, "ChildElementsList");
            if (null != varChildElementsList)
            {
                string stVarChildElementsListName = varChildElementsList.Var.Name;
                IDataType dataTypeChildElementsList = converterContext.DataTypeFactory.GetDataType(varChildElementsList.Var.Type);
                if (dataTypeChildElementsList is IStruct)
                {
                    IVariable[] aVariableList = ((IStruct)dataTypeChildElementsList).GetStructureComponents(converterContext);
                    StructureComponentVarTypeNode typeNode = null;
                    long nCompleteIdNumber = 0;
                    for (int i = 0; i < aVariableList.Length; i++)
                    {
                        if (true == aVariableList[i].HasAttribute("visucodeconversion_typenodecrcid"))
                        {
                            // The attribute is read as hexadecimal; "1A" gives id 26. Int64.Parse
                            // throws FormatException for text that is not hex.
                            nCompleteIdNumber = Int64.Parse(aVariableList[i].GetAttributeValue("visucodeconversion_typenodecrcid"), System.Globalization.NumberStyles.HexNumber);
                            converterContext.IdentifierGenerator.GetNormalizedIdentifier(aVariableList[i].OrgName, IdentifierType.Variable);
                            typeNode = new StructureComponentVarTypeNode(converterContext, stVarChildElementsListName, aVariableList[i], nCompleteIdNumber);
                            list.Add(typeNode);
                        }
                        else
                        {
                            converterContext.AddError(string.Format(Strings.MissingCrcIdAttribute_Error, aVariableList[i].OrgName, varChildElementsList.Var.Type, "visucodeconversion_typenodecrcid"), ErrorId.NoVisuElement);
                        }
                    }
                }
                else
                {
                    converterContext.AddError(string.Format(Strings.InvalidChildElementsListAttribute_Error, stVarChildElementsListName, "ChildElementsList"), ErrorId.InvalidChildElementsListAttribute);
                }
            }
        }

        /// <summary>
        /// Finds the first signature whose name matches the node's type name, ignoring case, and
        /// uses the type of that signature's first local as the value's type. When no signature
        /// matches, DINT is used. A matching signature must have at least one local.
        /// </summary>
        private static string HandleEnum(IConverterContext converterContext, IBasicTypeNode basicTypeNode, string stLibraryPath)
        {
            string stAssignmentExpression = string.Empty;
            bool found = false;

            ISignature[] signatureList = converterContext.CompileContext.AllSignatures;
            int j = 0;
            string stTypeNodeType = basicTypeNode.Type.Name.ToUpperInvariant();
            IDataType dataType = null;
            while (false == found && j < signatureList.Length)
            {
                if (stTypeNodeType.Equals(signatureList[j].OrgName.ToUpperInvariant()))
                {
                    found = true;
                    dataType = converterContext.DataTypeFactory.GetDataType(signatureList[j].Locals[0].Type);
                }
                else
                {
                    j++;
                }
            }

            if (false == found)
            {
                // fall back to dint if enum is not available
                dataType = converterContext.DataTypeFactory.GetDataType(TypeClass.DINT);
            }

            stAssignmentExpression = dataType.GetObjectCast(converterContext, new TypeNodeTypeInformation(basicTypeNode, stLibraryPath), "value");
            return stAssignmentExpression;
        }

        private static string HandlePointer(IConverterContext converterContext, ITypeNode typeNode, string stReferencedType, string stLibraryPath)
        {
            string stAssignmentExpression = string.Empty;
            bool found = false;

            ISignature[] signatureList = converterContext.CompileContext.AllSignatures;
            int j = 0;
            while (false == found && j < signatureList.Length)
            {
                if (stReferencedType.Equals(signatureList[j].OrgName.ToUpperInvariant()))
                {
                    found = true;

                    stAssignmentExpression = converterContext.PouFactory.GetPou(signatureList[j], converterContext).GetObjectCast(converterContext, new TypeNodeTypeInformation(typeNode, stLibraryPath), "value");
                }
                else
                {
                    j++;
                }
            }

            return stAssignmentExpression;
        }

        /// <summary>
        /// Opens a try block and raises the indent one level. It must be paired with AddCatch,
        /// which lowers the level again.
        /// </summary>
        private static void AddTry(StringBuilder sb, IIndentation indentation)
        {
            sb.Append(indentation.Indent).AppendLine("try");
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
        }
        
        /// <summary>
        /// Lowers the indent to close the try block, then writes a catch block at the same level.
        /// Inside it, the optional message is printed when given, followed by the stack trace. The
        /// indent ends where AddTry found it.
        /// </summary>
        private static void AddCatch(StringBuilder sb, IIndentation indentation, IConverterContext converterContext, string stOptionalInformation)
        {
            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
            sb.Append(indentation.Indent).AppendLine(string.Format("catch ({0})", converterContext.TargetLanguageSpecials.CatchException));
            sb.Append(indentation.Indent).AppendLine("{");
            indentation.IncrementIndentation();
            if (false == string.IsNullOrEmpty(stOptionalInformation))
            {
                sb.Append(indentation.Indent);
                sb.AppendLine(string.Format("{0}({1});", converterContext.TargetLanguageSpecials.ConsoleWriteLine, stOptionalInformation));
            }
            sb.Append(indentation.Indent).AppendLine(string.Format("{0};", converterContext.TargetLanguageSpecials.PrintStacktrace));

            indentation.DecrementIndentation();
            sb.Append(indentation.Indent).AppendLine("}");
        }
    }
}
