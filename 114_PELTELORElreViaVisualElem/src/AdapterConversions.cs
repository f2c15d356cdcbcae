/*
 * Provides a hashtable whose string keys ignore case, static lookups of language-model signatures,
 * and helpers that copy type-node values. Every signature lookup goes through
 * APEnvironment.LanguageModelMgr and its precompile contexts. FindSignature first resolves a
 * parsed name in the scoped contexts, then falls back to FindSignatureGlobally, which splits
 * dotted names into library, namespace and name parts. GetSubSignatures gathers the subsignatures
 * of a signature and then those of each base signature in the chain. CloneBasicTypeNodeValue
 * copies list and dictionary contents element by element, recursing into each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualPaintCommands;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{	
    /// <summary>
    /// Keys are compared with StringComparer.OrdinalIgnoreCase, so "Red" and "RED" address the same
    /// entry.
    /// </summary>
    [TypeGuid("{02A85E84-EF2D-46FC-93F2-ACB0BBFF3EDA}")]
    [StorageVersion("3.3.0.0")]
    public class CaseInsensitiveHashtable : System.Collections.Hashtable
    {
        public CaseInsensitiveHashtable()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    internal abstract class LanguageModelUtilities {	
	    /// <summary>
	    /// Returns the subsignatures of sign first, then those of each base signature, following
	    /// BaseExpression until it is null. Entries that occur on several levels are not merged.
	    /// </summary>
	    public static ISignature[] GetSubSignatures(ISignature sign, bool bWithBaseSignatures)	{
		    if (sign == null)
			    throw new ArgumentNullException("sign");

		    ArrayList alResult = new ArrayList();
		    AddAllSubSignatures(sign, alResult);
		    
		    ISignature2 sign2 = sign as ISignature2;
		    if (sign2 != null) {			    
			    while (sign2.BaseExpression != null) {
				    sign2 = APEnvironment.LanguageModelMgr.GetBaseSignature(sign2);
				    // A base that cannot be resolved ends the walk, and the result keeps what was
				    // gathered up to that point.
				    if (sign2 == null) {
					    break;
                    }
				    AddAllSubSignatures(sign2, alResult);				    
			    }
		    }
		    
		    ISignature[] result = new ISignature[alResult.Count];
		    alResult.CopyTo(result, 0);
		    
		    return result;
	    }
	
	    public static ISignature[] GetAllSubSignatures(ISignature sign) {
		    return GetSubSignatures(sign, true);
	    }
	
	    /// <summary>
	    /// An empty or null scope searches every context. Otherwise only the first context whose
	    /// LibraryPath matches ignoring case is used. If none matches, contexts stays null and only
	    /// the global search runs.
	    /// </summary>
	    public static ISignature FindSignature(string name, string libraryPathScope)
	    {
		    IEnumerable<IPreCompileContext> contexts = null;		    
		    if (String.IsNullOrEmpty(libraryPathScope))
			    contexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
		    else
		    {
			    foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
			    {
				    if (libraryPathScope.Equals(context.LibraryPath, StringComparison.OrdinalIgnoreCase))
				    {
					    contexts = new IPreCompileContext[] { context };
					    break;
				    }
			    }
		    }
		    
		    if (contexts != null)
		    {
			    foreach(IPreCompileContext context in contexts)
			    {
				    // The name is scanned and parsed as an operand again for each context. For
				    // example, "Lib.Foo" becomes one expression that the scope then resolves
				    // globally.
				    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(name, false, false, false, false);
				    IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				    IExpression expr = parser.ParseOperand();
				    // Contexts whose scope does not implement IPrecompileScope2, or names that do
				    // not parse, are skipped rather than treated as errors.
				    IPrecompileScope2 scope2 = context.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
				    if (expr != null && scope2 != null)
				    {
					    ISignature sign = scope2.FindSignatureGlobal(expr);
					    if (sign != null)
						    return sign;
				    }
			    }
		    }
            
		    return FindSignatureGlobally(name);
	    }

	    /// <summary>
	    /// Any exception, including the one a null stName raises, is written to debug output and
	    /// turns into a null result.
	    /// </summary>
	    public static ISignature FindSignatureGlobally(string stName) {	
		    try	{
			    if (stName.IndexOf(".") >= 0) {
                    // there is a library or application namespace in front of the name!
				    string[] astName = stName.Split('.');
				    IPreCompileContext iLibCompileContext = null;
				    // Case with 3 components: library.namespace.name
				    if (astName.Length == 3) {
					    Guid libraryID  = APEnvironment.LanguageModelMgr.GetCompileContextGuidByName(astName[0].Trim(), astName[1].Trim());
					    iLibCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(libraryID);
					    stName = astName[2].Trim();
				    }
				    // Case with 2 components namespace.name
				    else if (astName.Length == 2) {
					    // The first part is tried as an application name first. Guid.Empty means
					    // there is no such application, so a context with that namespace is tried
					    // next.
					    Guid libraryID = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(astName[0].Trim());
					    if (libraryID != Guid.Empty) {
						    iLibCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(libraryID);
					    }
					    else {
						    iLibCompileContext = FindPreCompilecontextByNamespace(astName[0].Trim());
						    }
					    stName = astName[1].Trim();
				    }
				    // If no context is found for the prefix, the result is null. The prefixed name
				    // is then not searched in the other contexts.
				    if (iLibCompileContext != null)                   
					    return iLibCompileContext.GetSignature(stName);
			    }
			    else {	
				    // general case, no library or application namespace                
				    IPreCompileContext[] cpArray = AllPrecompileContexts(true, true);
				    // The first context that knows the name wins, so the order of the array
				    // returned by the manager decides between duplicates.
				    foreach (IPreCompileContext x in cpArray) {
					    ISignature s = x.GetSignature(stName);
					    if (s != null)
						    return s;
				    }
			    }	
		    }
		    catch (Exception e) {
			    System.Diagnostics.Debug.WriteLine(e.ToString());
		    }
		    return null;
	    }

	    /// <summary>
	    /// The manager takes the resources flag first, so the two arguments are passed in swapped
	    /// order.
	    /// </summary>
	    private static IPreCompileContext[] AllPrecompileContexts(bool bSearchInLibraries, bool bSearchInResources) {
		    return APEnvironment.LanguageModelMgr.AllPreCompileContexts(bSearchInResources, bSearchInLibraries);
	    }

	    /// <summary>
	    /// Only the first context that returns a non-empty array contributes. Later contexts are
	    /// not queried once one has answered.
	    /// </summary>
	    private static void AddAllSubSignatures(ISignature sign, ArrayList alResult) {
		    IPreCompileContext[] cpArray = AllPrecompileContexts(true, true);
		    foreach (IPreCompileContext cp in cpArray) {
			    ISignature[] subsigns = cp.GetSubSignatures(sign.ObjectGuid);
			    if (subsigns != null && subsigns.Length > 0) {
				    alResult.AddRange(subsigns);
				    break;
			    }
		    }
	    }
	
	    /// <summary>
	    /// Returns the first context whose Namespace equals stNamespace ignoring case, or null.
	    /// </summary>
	    private static IPreCompileContext FindPreCompilecontextByNamespace(string stNamespace) {
		    IPreCompileContext[] cpArray = AllPrecompileContexts(true, true);
		    foreach (IPreCompileContext cp in cpArray) {
			    if (String.Compare(cp.Namespace, stNamespace, StringComparison.OrdinalIgnoreCase) == 0)
				    return cp;
		    }
		    return null;
	    }
	}

	/// <summary>
	/// Each helper maps null to null.
	/// </summary>
	internal abstract class CloneHelper
    {
	    public static string CloneString(string st){
		    if (st == null)
			    return null;
		    return (string)st.Clone();
	    }
	    public static TypeNode CloneTypeNode(TypeNode tn){
		    if (tn == null)
			    return null;
		    return (TypeNode)tn.Clone();
	    }
	    /// <summary>
	    /// A value that is not ICloneable is returned as the same instance, so caller and copy
	    /// share it.
	    /// </summary>
	    public static ITypeNodeType CloneTypeNodeType(ITypeNodeType tnt){
		    if (tnt == null)
			    return null;
		    if (!(tnt is ICloneable))
			    return tnt;
		    return (ITypeNodeType)((ICloneable)tnt).Clone();
		
	    }
	    public static TypeNodeAttributes CloneTypeNodeAttributes(TypeNodeAttributes tna){
		    if (tna == null)
			    return null;
		    return (TypeNodeAttributes)tna.Clone();
	    }
	    /// <summary>
	    /// GenericObject values use their own Clone and skip the element walk below.
	    /// </summary>
	    public static object CloneBasicTypeNodeValue(object obj){
		    if (obj == null)
			    return null;
		    if (!(obj is ICloneable))
			    return obj;
		
		    //if object supports GenericObject Interface, clone this 
		    if (obj is GenericObject){
			    return ((GenericObject)obj).Clone();
		    }
		    //otherwise Clone the content and other references
            else {
			    object objClone = ((ICloneable)obj).Clone();
			    //deal with IList-Array - clone all the elements too
			    if (obj is IList){
				    IList listValueOrig = (IList)obj;
				    IList listValueClone = (IList)objClone;
				    // The loop relies on the clone having the same length as the original, and
				    // each slot is replaced by a copy of its element.
				    for (int i = 0; i < listValueOrig.Count; i++)
					    listValueClone[i] = CloneBasicTypeNodeValue(listValueOrig[i]);
                    return listValueClone;
			    }
			    //deal with C# Arrays - clone all the elements too
			    else if (obj.GetType().IsArray){
				    if (obj.GetType().GetArrayRank() > 1)
					    throw new MultiDimensionalArraysNotSupportedException();
				    Array arrValueOrig = (Array)obj;
                    Array arrValueClone = (Array)objClone;
				    if (arrValueOrig.GetLowerBound(0) != 0)
					    throw new NonZeroLowerBoundNotSupportedException();
				    int length = arrValueOrig.GetLength(0);
				    for (int i = 0; i < length; i++){
					    object objOrig = arrValueOrig.GetValue(i);
					    object objElemClone = CloneBasicTypeNodeValue(objOrig);
                        arrValueClone.SetValue(objElemClone, i);
				    }
				    return arrValueClone;
			    }
			    //deal with Dictionaries- clone all the elements too
			    else if (obj is IDictionary){
				    IDictionary dictValueOrig = (IDictionary)obj;
				    IDictionary dictValueClone = (IDictionary)objClone;
				    // Each entry is written back into the clone under a copied key with a copied
				    // value.
				    foreach (DictionaryEntry entryOrig in dictValueOrig) {
					    object objKeyOrig = entryOrig.Key;
					    object objValueOrig = entryOrig.Value;
					    object objKeyClone = CloneBasicTypeNodeValue(objKeyOrig);
					    object objValueClone = CloneBasicTypeNodeValue(objValueOrig);
					    dictValueClone[objKeyClone] = objValueClone;
				    }
				    return dictValueClone;
			    }
			    //otherwise - default clone has been done.
			    else
                    return objClone;
		    }
	    }
	    /// <summary>
	    /// As in CloneTypeNodeType, a node that is not ICloneable is shared rather than copied.
	    /// </summary>
	    public static IBasicTypeNode CloneBasicTypeNode(IBasicTypeNode btn){
		    if(btn == null)
			    return null;
		    if( btn is ICloneable )
			    return (IBasicTypeNode)((ICloneable)btn).Clone();
		    return btn;
	    }
    }
}
