/*
 * Builds input-assistant entries by walking the pre-compile contexts held by an
 * InputAssistantScope. The walk goes from each relevant context to its signatures and then one
 * level into their sub-signatures, and it builds a dotted qualifier along the way. Subclasses
 * decide what is kept through the two Accept hooks. The constructor registers the walker on its
 * selector, and Walk sets the top-level context that AddAlias later attaches to the items it
 * creates. The remaining helpers fill an item with members, methods, properties, array "[]"
 * entries and pointer "^" entries for a variable's type. The selector's type classes, callbacks
 * and flags decide which of those entries are marked allowed.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	public abstract class PreCompileContextWalker
	{
		/// <summary>
		/// Selector that drives the walk; its flags, category, type classes and callbacks decide
		/// what is visited and which items are allowed.
		/// </summary>
		private ISelector _selector;

		/// <summary>
		/// Signature of the selector's object, or null when the selector carries an empty object
		/// guid. Walk(iapcc, signature, ...) compares against it to find the current POU and its
		/// parent.
		/// </summary>
		protected ISignature _signCurrent = null;
		protected InputAssistantScope	_iasScope;
		/// <summary>
		/// Context currently being walked, set by Walk(iapcc) before any signature is visited.
		/// AddAlias gives it to every item it creates, whatever context the alias's own type came
		/// from.
		/// </summary>
		protected IAPreCompileContext _iapccTopLevel;
		
		/// <summary>
		/// Decides whether a whole pre-compile context is walked; when it returns false, none of
		/// the context's signatures are visited.
		/// </summary>
		protected abstract bool Accept(IAPreCompileContext iapcc);
		/// <summary>
		/// Decides whether a signature is handled. Walk also proceeds for the selector's own object
		/// and for the parent of the current signature even when this returns false.
		/// </summary>
		protected abstract bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier);

		public PreCompileContextWalker(ISelector selector, InputAssistantScope iasScope)
		{
			_selector = selector;
			// The walker registers itself on the selector, so FillVariableComponents can reach
			// this instance again through Selector.Walker when it unwraps reference types.
			_selector.Walker = this;

			_iasScope = iasScope;
			
			// An empty guid means there is no current object, so _signCurrent stays null and the
			// parent check in Walk never matches.
			if (_selector.objectGuid != Guid.Empty)
				_signCurrent = iasScope.GetSignature(_selector.objectGuid);
		}
		
		protected ISelector				Selector		{get{return _selector;}}
		
		/// <summary>
		/// Checked together with SelectorFlags.TestIfEmpty: as soon as this returns true, every
		/// Walk loop stops. Because the base returns true, a walk with TestIfEmpty set ends before
		/// the first context unless a subclass overrides this method.
		/// </summary>
		public virtual bool HasItems()
		{
			return true;
		}
		
		public void Walk()
		{
			// Each context is walked inside its own try/catch, so an exception in one context is
			// swallowed and the loop goes on with the next one.
			foreach(IAPreCompileContext iapcc in _iasScope.RelevantPreCompileContexts.Values)
			{
				try
				{
					// In TestIfEmpty mode the walk only has to find out whether anything exists,
					// so it stops at the first positive HasItems.
					if(Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
						return;
					
					Walk(iapcc);
		}
				catch {}
			}
		}
		
		private void Walk(IAPreCompileContext iapcc)
		{
			// Stored before Accept so that the hooks and AddAlias, while this context is handled,
			// see this context as the top level.
			_iapccTopLevel	= iapcc;
			
			if (Accept(iapcc))
			{
				// The application name is resolved once per context and used as the qualifier
				// prefix for signatures that have a structured-view node.
				string stQualifier = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(iapcc.PCC.ApplicationGuid, false);
				foreach (ISignature signature in iapcc.PCC.AllSignatures)
				{
					try
					{
						if(Selector.GetFlag(SelectorFlags.TestIfEmpty)  && HasItems())
							break;
				
			// A signature with no structured-view node is walked only if it carries the
			// "generated_intellisense_item" attribute, and then always with an empty qualifier.
			if(_iasScope.GetSVNode(signature, null) == null)
			{
						if (!signature.HasAttribute("generated_intellisense_item"))
							continue;
					
						Walk(iapcc, signature, null, string.Empty);
			}
			else
			{
						string stNextQualifier = string.Empty;
						
			// The application name becomes the qualifier only when structuring names are
			// requested, either by the selector flag or by the category's Structuring_exanded
			// flag. Otherwise signatures start with an empty qualifier.
			if(Selector.GetFlag(SelectorFlags.UseStructuringNames) || Selector.Category.GetFlag(CategoryFlags.Structuring_exanded))
						{
							if (!string.IsNullOrEmpty(stQualifier))
								stNextQualifier = stQualifier;
			}

						Walk(iapcc, signature, null, stNextQualifier);
			}
		}
				catch  {}
			}
		}
		}

		public void Walk(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
		{			 		
			// Besides what Accept allows, the selector's own object and the direct parent of the
			// current signature are always handled, so the current POU and its container stay
			// reachable.
			if(Accept(iapcc, signature, signParent, stQualifier) || signature.ObjectGuid == Selector.objectGuid || (_signCurrent != null && _signCurrent.ParentObjectGuid == signature.ObjectGuid))
			{				
				bool isTopLevel = false;
				bool bWalkChildren = false;
				
				// With both This and SubSignatures set, only the current signature opens its
				// children, and those children are treated as top level.
				if(Selector.Category.GetFlag(CategoryFlags.This) && Selector.Category.GetFlag(CategoryFlags.SubSignatures))
				{
					if(signature == _signCurrent)
					{
						bWalkChildren = isTopLevel = true;
					
						// When the current signature is reached as a child, the walk switches to
						// its parent, so the items shown are the parent's sub-signatures.
						if(signParent != null)
						{
							signature = signParent;
							signParent = null;
						}
					}
				}
				else
				{
					isTopLevel = _iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true);
					
					// Children are walked only for a signature that has no parent. Because the
					// recursive calls below pass a parent, the walk goes at most one level deep;
					// with TopLevelSignaturesOnly set, non-top-level signatures open no children.
					bWalkChildren = signParent == null && (isTopLevel || !Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly));
				}
				
				if(bWalkChildren)
			{
					List<ISignature> al=  _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
					
					if(al != null && al.Count > 0)
			{					
			// Top-level children get an empty qualifier. Otherwise the signature's OrgName is
			// appended: with qualifier "App" and OrgName "FB" the children get "App.FB", and with
			// an empty qualifier they get just "FB".
			if(isTopLevel)
						{
							stQualifier = "";       
					}
			else
					{
			if (stQualifier.Length == 0)
							stQualifier = signature.OrgName;
			else
							stQualifier += "." + signature.OrgName;
			}
			
						foreach(ISignature sign in al)
			{
							try
							{
			if(Selector.GetFlag(SelectorFlags.TestIfEmpty) && HasItems())
								return;
				
								// Under a top-level signature, private, protected or internal
								// members for which Common.IsDerived holds against that signature
								// are skipped.
								if(isTopLevel)
								{
									if (sign.GetFlag(SignatureFlag.PrivProtInternal) || sign.GetFlag(SignatureFlag.GmInternal))
									{
								if (Common.IsDerived(iapcc.PCC, sign, signature))
											continue;
					}
				}
				
								// The signature is passed as the parent, so the nested call
								// handles the child but opens no children of its own.
								Walk(iapcc, sign, signature, stQualifier);
							}
							catch  {}
					}			
					}
			}
		}
		}
		
		/// <summary>
		/// Returns true when the selector has no type-class filter or no type is given. Otherwise
		/// arrays, pointers, references and single-member unions are judged by their underlying
		/// type, and the remaining types by their own class.
		/// </summary>
		public bool IsAllowedType (IPreCompileContext pcc, IType type, ISelector selector)
		{			
			TypeClass[] tca = selector.typeClasses;
			if (type == null || tca == null)
				return true;
			
			// An array passes if ARRAY itself is listed; otherwise its element type decides. For
			// example, ARRAY OF a struct passes when only STRUCT is listed.
			if(type.Class == TypeClass.ARRAY)
			{
				IType trueType = (type as IArrayType).Base;
				
				foreach(TypeClass tc in tca)
				{
					if(tc == type.Class)
						return true;
				}				
				
				if(trueType != null)
					return IsAllowedType(pcc, trueType, selector);
			}

			// For pointers and references only the base type counts; the POINTER or REFERENCE
			// class is checked directly only when the base is null.
			if(type.Class == TypeClass.POINTER)
			{
				IType trueType = (type as IPointerType).Base;
				
				if(trueType != null)
					return IsAllowedType(pcc, trueType, selector);
			}
			
			if(type.Class == TypeClass.REFERENCE)
			{
				IType trueType = (type as IReferenceType).Base;
				
				if(trueType != null)
					return IsAllowedType(pcc, trueType, selector);
			}
			
			// A union with exactly one member is judged by that member's type; any other union
			// falls through to the STRUCT check below.
			if(type.Class == TypeClass.STRUCT)
			{
				IPreCompileContext iapcc;
				ISignature signature = _iasScope.FindSignature(pcc, type, out iapcc);
				if(signature != null && signature.GetFlag(SignatureFlag.Union))
				{
					IVariable[] vars = signature.All;
					if(vars != null && vars.Length == 1 && vars[0].Type != null)
					{
						return IsAllowedType(pcc, vars[0].Type, selector);
			}
			}
		}
		
			foreach(TypeClass tc in tca)
			{
				if(tc == type.Class)
					return true;
				
				// For a STRUCT type, the first FUNCTION_BLOCK entry returns at once, with true
				// only if the struct's signature is a function block. Entries listed after it are
				// not consulted.
				if(tc == TypeClass.FUNCTION_BLOCK && type.Class == TypeClass.STRUCT)
				{
					IPreCompileContext iapcc;
					ISignature signature = _iasScope.FindSignature(pcc, type, out iapcc);				
					if(signature == null || !signature.GetFlag(SignatureFlag.FunctionBlock))
						return false;
					else
						return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Decides whether a variable of this type can be used for instance calls. Arrays, pointers
		/// and references are unwrapped to their base. A union counts if any member is callable.
		/// Function blocks and interfaces count, but under SubSignaturesOnly only when they have
		/// sub-signatures that the callback accepts. bInterface reports an interface target.
		/// </summary>
		public bool IsCallable (IPreCompileContext pcc, IType type, ISelector selector, HashSet<ISignature> hsRecursionCheck, out bool bInterface)
		{ 
			bInterface = false;
			
			if(pcc == null || type == null)
				return false;
			
			if(type.Class == TypeClass.ARRAY)
			{
				IArrayType t = type as IArrayType;				
				return IsCallable (pcc, t.Base, selector, hsRecursionCheck, out bInterface);
			}
			
			if(type.Class == TypeClass.POINTER)
			{
				IPointerType t = type as IPointerType;				
				return IsCallable (pcc, t.Base, selector, hsRecursionCheck, out bInterface);
			}
			
			if(type.Class == TypeClass.REFERENCE)
			{
				IReferenceType t = type as IReferenceType;				
				return IsCallable (pcc, t.Base, selector, hsRecursionCheck, out bInterface);
			}
			
			IPreCompileContext iapccDest;
			ISignature signature  = _iasScope.FindSignature(pcc, type, out iapccDest);			
			if(signature == null)
				return false;
			
			// The shared set records the unions already on the path, so a union reached again
			// through its own members returns false instead of recursing forever.
			if(signature.POUType == Operator.OpUnion)
			{
				if(hsRecursionCheck == null)
					hsRecursionCheck = new HashSet<ISignature>();
				else
				if(hsRecursionCheck.Contains(signature))
					return false;
				
				hsRecursionCheck.Add(signature);
				
				foreach(IVariable variable in signature.All)
				{
					bool bInt = false;
					// The member's bInterface is dropped, so a union always reports bInterface as
					// false.
					if(IsCallable (pcc, variable.Type, selector, hsRecursionCheck, out bInt))
						return true;
				}
				return false;
			}
			
			if(signature.GetFlag(SignatureFlag.PoolObject))
				return false;
				
			// Pool objects have already been excluded above, and every other POU type returns
			// false at the end.
			if(signature.POUType == Operator.POTFunctionBlock || signature.POUType == Operator.PouTypeInterface)
			{
				if(signature.POUType == Operator.PouTypeInterface)
					bInterface = true;
				
				if(selector.GetFlag(SelectorFlags.SubSignaturesOnly))
				{
					if(_iasScope.HasSubSignatures(pcc, signature, selector.subSignatureCallback))
						return true;
				}
				else
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// A null or empty library id, or one that matches no project, falls back to the primary
		/// project's handle; -1 is returned only when there is no primary project.
		/// </summary>
		public static int GetProjectHandle(string stLibraryId)
		{
			if(stLibraryId == null || stLibraryId == string.Empty)
			{
				if(APEnvironment.Engine.Projects.PrimaryProject == null)
					return -1;
				else
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			
			int res = GetProjectByLibraryId(stLibraryId);
			if(res < 0)
			{
				if(APEnvironment.Engine.Projects.PrimaryProject == null)
					return -1;
				else
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			else
				return res;
	}
	
		/// <summary>
		/// Returns the handle of the first project whose Id matches, ignoring case, or -1 when none
		/// matches.
		/// </summary>
		public static int GetProjectByLibraryId(string stLibraryId)
		{
			foreach (PELTELOR.ElreVia.Core.IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				if (string.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return proj.Handle;
				}
			}
			return -1;
		}

		/// <summary>
		/// Expands an alias variable into child items of item. An array or pointer alias over a
		/// structured type gets an access entry; a struct alias gets its methods, properties and
		/// variables. Nested aliases recurse with nDepth plus one.
		/// </summary>
		public void AddAlias(InputAssistantItemBase item, IVariable variableParam, IPreCompileContext pcc, ISignature signTopLevel, bool bDynamic, ISelector selector, int nDepth)
		{
			// Recursion stops after depth 5, which limits alias chains to six levels counting the
			// call at depth 0.
			if (nDepth > 5)
				return;

			if (!variableParam.GetFlag(VarFlag.Alias))
				return;

			IType type = variableParam.Type;

			if (type == null)
				return;

			TypeClass tc = type.Class;

			if (tc == TypeClass.ARRAY)
			{
				IArrayType array = type as IArrayType;

				if (array == null || array.Base == null)
					return;

				if (Common.IsStructured(array.Base))
				{
					// For an item named "a" with qualified name "g.a", the access entry is named
					// "a[]" and qualified "g.a[]".
					string			stQualifierOM	= item.Name + "[]";
					string 			stQualifierVM	= item.QualifiedName + "[]";
					
					bool			bAllowed		= IsAllowedType(pcc, array.Base, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						bool bInterface = false;
						if(!IsCallable(pcc, array.Base, selector, null, out bInterface))
							return;
						
						// In instance-call mode a non-callable element type adds nothing. Arrays
						// of arrays, pointer elements, interfaces, and SubSignaturesOnly still add
						// the entry, but mark it not allowed.
						if(array.Base.Class == TypeClass.ARRAY || array.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					AccessInputAssistantItem wae = new AccessInputAssistantItem(_iapccTopLevel, array.Base, stQualifierOM, stQualifierVM, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
					item.AddItem(wae);
				}
			}
			else if (tc == TypeClass.POINTER)
			{
				IPointerType ptr = type as IPointerType;

				if (ptr == null || ptr.Base == null)
					return;

				if (Common.IsStructured(ptr.Base))
				{
					string stQualifierOM = item.Name + "^";
					string stQualifierVM = item.QualifiedName + "^";
					
					bool bAllowed = IsAllowedType(pcc, ptr.Base, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						bool bInterface = false;
						if(!IsCallable(pcc, ptr.Base, selector, null, out bInterface))
							return;
						
						if(ptr.Base.Class == TypeClass.ARRAY || ptr.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					AccessInputAssistantItem wap = new AccessInputAssistantItem(_iapccTopLevel, ptr.Base, stQualifierOM, stQualifierVM, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
					item.AddItem(wap);
				}
			}
			else if (tc == TypeClass.STRUCT)
			{
				IUserdefType ut = type as IUserdefType;
				IPreCompileContext iapccDest = null;

				ISignature signature = _iasScope.FindSignature(pcc, ut, out iapccDest);
				
				if (signature == null)
						return;

				
				if(selector.GetFlag(SelectorFlags.InstanceCalls))
				{		
					List<ISignature> al=  _iasScope.GetAllSubSignatures(signature, iapccDest);
					if(al != null && al.Count > 0)
					{	
					
						// Sub-signatures are deduplicated by display name, so a property's getter
						// and setter produce one entry, which is the first one met.
						LDictionary<string, ISignature> methodsAndProperties = new LDictionary<string, ISignature>();
						foreach(ISignature sign in al)
						{
							if(selector.subSignatureCallback == null || selector.subSignatureCallback(iapccDest, signature, sign))
							{
								string stItem = string.Empty;
								
								if(sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
								{
									// Removing "__get" and "__set" gives accessors the same key;
									// for example "X__get" and "X__set" both become "X".
									stItem = sign.OrgName.Replace("__get","");
									stItem = stItem.Replace("__set","");
								}
								else
									stItem = sign.OrgName;
								
								if(!methodsAndProperties.ContainsKey(stItem))
								{
									methodsAndProperties[stItem] = sign;
									
									string stQual = item.QualifiedName + "." + stItem;
									ISignatureInputAssistantItem siai = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, sign, signTopLevel, stItem, stQual, true);
									
									item.AddItem(siai);
								}
							}
						}		
					}
				}
						
				
				IVariable2[] vars = _iasScope.GetAllVariables(signature, iapccDest.ApplicationGuid);
				if(vars == null || vars.Length == 0)
					return;

				bool bIoConfigGvl = Common.IsIOConfigGVL(signature);

				foreach (IVariable2 v in vars)
				{
					IType trueType = v.Type;

					if (trueType == null)
						continue;

					if(selector.variableCallback != null && !selector.variableCallback(iapccDest, signature, v, signTopLevel))
						continue;
					
					// A nested alias recurses and then returns, so the variables after the first
					// alias member are not added to item.
					if (v.GetFlag(VarFlag.Alias))
					{
						AddAlias(item, v, pcc, signTopLevel, bDynamic, selector, nDepth + 1);
						return;
					}
					
					string stQualifier = item.QualifiedName + "." + v.OrgName;
					string	stItem	= v.OrgName;
					
					bool	bStruct		= Common.IsStructured(v.Type);
					// The member's type is checked against the context in which the struct was
					// found, not against the caller's pcc.
					bool	bAllowed	= IsAllowedType(iapccDest, v.Type, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						if(!bStruct)
							continue;
						
						bool bInterface = false;
						if(!IsCallable(iapccDest, trueType, selector, null, out bInterface))
							continue;
						
						if(trueType.Class == TypeClass.ARRAY || trueType.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					VariableInputAssistantItem vie = new VariableInputAssistantItem(_iapccTopLevel, v, stItem, stQualifier, bAllowed, signTopLevel, selector, bDynamic);
					// Members of an IO-configuration GVL also get their origin from their source
					// position.
					if (bIoConfigGvl)
						vie.Origin = Common.FindOriginBySourcePosition(iapccDest, v);
					item.AddItem(vie);
				}
			}

		}

		/// <summary>
		/// Fills item with the components reachable from a value of the given type. A struct gives
		/// methods, properties and variables, and an array or pointer gives one "[]" or "^" access
		/// entry. A reference is unwrapped and filled in place with its base's components.
		/// </summary>
		public void FillVariableComponents(InputAssistantItemBase item, IType type, IAPreCompileContext iapcc, bool bDynamic, ISignature signTopLevel, ISelector selector)
		{
			TypeClass tc = type.Class;

			if (tc == TypeClass.STRUCT)
			{
				IUserdefType ut = type as IUserdefType;

				if (ut == null)
					return;
				
				ISignature signature= null;
				IPreCompileContext iapccDest = null;
				
				signature = _iasScope.FindSignature(iapcc.PCC, ut, out iapccDest);					
				if (signature == null)
						return;

				// Pool-object structs contribute no components at all.
				if(signature.GetFlag(SignatureFlag.PoolObject))
					return;
				
				List<ISignature>		al = _iasScope.GetAllSubSignatures(signature, iapccDest);
				LDictionary<string, ISignature>	methodsAndProperties = new LDictionary<string, ISignature>();
				
				if(al != null && al.Count > 0)
				{
					foreach(ISignature sign in al)
					{
						if(selector.subSignatureCallback == null || selector.subSignatureCallback(iapccDest, signature, sign))
						{
							// Private, protected or internal members that come from a library, and
							// IO-config connection or global-variable signatures, are left out.
							// The dictionary is built even without InstanceCalls because the
							// property check on variables below reads it.
							if(!(sign.GetFlag(SignatureFlag.PrivProtInternal) && !string.IsNullOrEmpty(sign.LibraryPath)))
							{
								if(!sign.GetFlag(SignatureFlag.IoConfig_Connection) && !sign.GetFlag(SignatureFlag.IoConfig_Global_Variable))
						{
							string stItem = string.Empty;
									
							if(sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
							{
										stItem = sign.OrgName.Replace("__get", "");
										stItem = stItem.Replace("__set", "");
							}
							else
									stItem = sign.OrgName;
									
									if(!methodsAndProperties.ContainsKey(stItem))
										methodsAndProperties[stItem] = sign;
						}
							}
					}
						}
							}
				
				// Method and property entries are added only in instance-call mode; hidden
				// signatures are skipped.
				if(selector.GetFlag(SelectorFlags.InstanceCalls))
				{
					foreach(string stItem in methodsAndProperties.Keys)
					{
						ISignature sign = null;
						if(methodsAndProperties.ContainsKey(stItem))
							sign = methodsAndProperties[stItem];
					
						if(VisibilityUtil.IsHiddenSignature(sign, GUIHidingFlags.IntellisenseHidden))
							continue;
						
						string stQual = item.QualifiedName + "." + stItem;
						IAPreCompileContext iapccSignature = _iasScope.FindIAPCC(iapccDest);
						
						// If the target context cannot be resolved, the method returns, and no
						// further methods or any variables are added.
						if(iapccSignature == null)
							return;
						
						ISignatureInputAssistantItem siai = new SignatureInputAssistantItem(_iasScope, iapccSignature, sign, signTopLevel, stItem, stQual, true);
						item.AddItem(siai);
					}
				}	
				
				IVariable2[] vars = _iasScope.GetAllVariables(signature, iapccDest.ApplicationGuid);
				if (vars == null || vars.Length == 0)
                    return;

				foreach (IVariable2 v in vars)
				{
					IType trueType = v.Type;

					if (trueType == null)
						continue;

					if(selector.variableCallback != null && !selector.variableCallback(iapccDest, signature, v, signTopLevel))
						continue;
					
					if (v.GetFlag(VarFlag.Alias))
					{
						// An alias member is expanded from depth 0 and ends the method, so the
						// variables after it are not listed.
						AddAlias(item, v, iapccDest, signTopLevel, bDynamic, selector, 0);
						return;
					}
					
					// A variable that backs a property is listed only if the property survived the
					// sub-signature filters above.
					if (v.HasAttribute (CompileAttributes.ATTRIBUTE_PROPERTY))
					{
						if (!methodsAndProperties.ContainsKey(v.OrgName))
							continue;
					}
							
					string 	stQualifier	= item.QualifiedName + "." + v.OrgName;
					string	stItem		= v.OrgName;
					
					bool	bStruct		= Common.IsStructured(v.Type);
					bool	bAllowed	= IsAllowedType(iapccDest, v.Type, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						if(!bStruct)
							continue;
						
						bool bInterface = false;
						if(!IsCallable(iapccDest, trueType, selector, null, out bInterface))
							continue;
						
						if(trueType.Class == TypeClass.ARRAY || trueType.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					// The dynamic flag is handed on only to structured members, since only they
					// can be expanded further.
					bool	bDynamicNext = bDynamic && bStruct;
					
					IAPreCompileContext	iapccVariable = _iasScope.FindIAPCC(iapccDest);
					
					if(iapccVariable == null)
						return;
					
					IVariableInputAssistantItem vie = new VariableInputAssistantItem(iapccVariable, v, stItem, stQualifier, bAllowed, signTopLevel, selector, bDynamicNext);
					item.AddItem(vie);
				}

			}
			else if (tc == TypeClass.ARRAY)
			{
				IArrayType array = type as IArrayType;

				if (array == null || array.Base == null)
					return;

				if (Common.IsStructured(array.Base))
				{
					string			stQualifierOM	= item.Name + "[]";
					string 			stQualifierVM	= item.QualifiedName + "[]";
					
					bool			bAllowed		= IsAllowedType(iapcc.PCC, array.Base, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						bool bInterface = false;
						if(!IsCallable(iapcc.PCC, array.Base, selector, null, out bInterface))
							return;
						
						if(array.Base.Class == TypeClass.ARRAY || array.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					// Unlike AddAlias, the access entry is tied to the given context rather than
					// to _iapccTopLevel.
					AccessInputAssistantItem wae = new AccessInputAssistantItem(iapcc, array.Base, stQualifierOM, stQualifierVM, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
					item.AddItem(wae);
				}
			}
			else if (tc == TypeClass.POINTER)
			{
				IPointerType ptr = type as IPointerType;

				if (ptr == null || ptr.Base == null)
					return;

				if (Common.IsStructured(ptr.Base))
				{
					string stQualifierOM = item.Name + "^";
					string stQualifierVM = item.QualifiedName + "^";
					
					bool bAllowed = IsAllowedType(iapcc.PCC, ptr.Base, selector);
					
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						bool bInterface = false;
						if(!IsCallable(iapcc.PCC, ptr.Base, selector, null, out bInterface))
							return;
						
						if(ptr.Base.Class == TypeClass.ARRAY || ptr.Base.Class == TypeClass.POINTER || bInterface || selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							bAllowed = false;
					}
					
					AccessInputAssistantItem wap = new AccessInputAssistantItem(iapcc, ptr.Base, stQualifierOM, stQualifierVM, bAllowed, true, signTopLevel, item.Icon, selector, _iasScope);
					item.AddItem(wap);
				}
			}
			else if (tc == TypeClass.REFERENCE)
			{
				IReferenceType rtype = type as IReferenceType;

				if (rtype == null || rtype.Base == null)
					return;

				// A reference gets no access entry of its own. After the callable check in
				// instance-call mode, the base type's components are added straight onto item
				// through the walker registered on the Selector field, not the selector parameter.
				if (Common.IsStructured(rtype.Base))
				{
					if(selector.GetFlag(SelectorFlags.InstanceCalls))
					{
						bool bInterface = false;
						if(!IsCallable(iapcc.PCC, rtype.Base, selector, null, out bInterface))
							return;
					}
					
					Selector.Walker.FillVariableComponents(item, rtype.Base, iapcc, bDynamic, signTopLevel, Selector);
				}

			}
		}
		

	}
}
