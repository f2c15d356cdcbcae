/*
 * Extends the string attribute set with a bit mask of common attributes, so HasAttribute for a
 * CommonAttributes value tests bits instead of names. A static table maps each common attribute
 * name to its flag and the language model version that introduced it. From that table it derives,
 * per known version, the set of flags allowed there. The mask is rebuilt after each update pass
 * and cleared bit by bit on removal. Recursive lookups walk the parent chain, which must then
 * consist of TypeNodeAttributes2 objects.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{C1464DBE-C10D-4717-BE8F-63EFE8638434}")]
	[StorageVersion("3.3.0.0")]
	public class TypeNodeAttributes2 : TypeNodeAttributes, ITypeNodeAttributes2, ITypeNodeAttributes3
	{
		[DefaultSerialization("AttrFlags"), StorageVersion("3.3.0.0"), DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.New)]
		private ulong _ulAttributes = 0;

		/// <summary>
		/// Name lookup ignores case; each value pairs the flag with its introduction version.
		/// </summary>
		private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<CommonAttributes, uint>> s_dictCommonAttributes =
			new System.Collections.Generic.Dictionary<string, System.Collections.Generic.KeyValuePair<CommonAttributes, uint>>(StringComparer.OrdinalIgnoreCase);
		private static CommonAttributes s_allCommonAttrs = 0;
		/// <summary>
		/// Maps each version value to the union of flags allowed at that version; versions asked
		/// for later that are not yet keys get added lazily.
		/// </summary>
		private static System.Collections.Generic.Dictionary<uint, CommonAttributes> s_IntroductionVersionToAllowedAttributes = new System.Collections.Generic.Dictionary<uint, CommonAttributes>();
		static TypeNodeAttributes2()
		{
			s_dictCommonAttributes["Visible"]					= Entry(CommonAttributes.Visible,		0, 0);
			s_dictCommonAttributes["OmitAssign"]				= Entry(CommonAttributes.OmitAssign,	0, 0);
			s_dictCommonAttributes["FlagBase"]					= Entry(CommonAttributes.FlagBase,		0, 0);
			s_dictCommonAttributes["FlagOffset"]				= Entry(CommonAttributes.FlagOffset,	0, 0);
			s_dictCommonAttributes["FlagValue"]					= Entry(CommonAttributes.FlagValue,		0, 0);
			s_dictCommonAttributes["FlagVariable"]				= Entry(CommonAttributes.FlagVariable,	0, 0);
			s_dictCommonAttributes["AddressAssign"]				= Entry(CommonAttributes.AddressAssign, 0, 0);
			s_dictCommonAttributes["ExactType"]					= Entry(CommonAttributes.ExactType, 0, 0);
			s_dictCommonAttributes["MultipleUsage"]				= Entry(CommonAttributes.MultipleUsage, 0, 0);
			s_dictCommonAttributes["AllocateText"]				= Entry(CommonAttributes.AllocateText, 0, 0);
			s_dictCommonAttributes["TypeAssignSource"]			= Entry(CommonAttributes.TypeAssignSource, 0, 0);
			s_dictCommonAttributes["TypeAssignDest"]			= Entry(CommonAttributes.TypeAssignDest, 0, 0);
			s_dictCommonAttributes["ComplexElementInitProvider"]	= Entry(CommonAttributes.ComplexElementInitProvider, 0, 0);

			s_dictCommonAttributes["Input"]						= Entry(CommonAttributes.Input,			0, 0);
			s_dictCommonAttributes["Storable"]					= Entry(CommonAttributes.Storable,		0, 0);
			s_dictCommonAttributes["Animation"]					= Entry(CommonAttributes.Animation,		0, 0);
			s_dictCommonAttributes["Category"]					= Entry(CommonAttributes.Category,		0, 0);

			s_dictCommonAttributes["ExpressionAllowed"]			= Entry(CommonAttributes.ExpressionAllowed,		0, 0);
			s_dictCommonAttributes["Editable"]					= Entry(CommonAttributes.Editable,				0, 0);
			s_dictCommonAttributes["EditableChildren"]			= Entry(CommonAttributes.EditableChildren,		0, 0);
			s_dictCommonAttributes["VisibleChildren"]			= Entry(CommonAttributes.VisibleChildren,		0, 0);
			s_dictCommonAttributes["VisuBlobInit"]				= Entry(CommonAttributes.VisuBlobInit,			0, 0);
			s_dictCommonAttributes["SizeAssignSource"]			= Entry(CommonAttributes.SizeAssignSource,		0, 0);
			s_dictCommonAttributes["SizeAssignDest"]			= Entry(CommonAttributes.SizeAssignDest,		0, 0);

			s_dictCommonAttributes["EditorType"]				= Entry(CommonAttributes.EditorType,			2, 1);
			s_dictCommonAttributes["BitOffsetNode"]				= Entry(CommonAttributes.BitOffsetNode,			2, 1);
			s_dictCommonAttributes["AttachedInstanceVariable"]	= Entry(CommonAttributes.AttachedInstanceVariable,	2, 1);
			s_dictCommonAttributes["UseInitValue"]				= Entry(CommonAttributes.UseInitValue,				2, 1);
			s_dictCommonAttributes["ConfigurationType"]			= Entry(CommonAttributes.ConfigurationType,			2, 1);
			s_dictCommonAttributes["ConfigurationDefault"]		= Entry(CommonAttributes.ConfigurationDefault,		2, 1);
			s_dictCommonAttributes["TextIdNode"]				= Entry(CommonAttributes.TextIdNode,				2, 1);
			s_dictCommonAttributes["TooltipIdNode"]				= Entry(CommonAttributes.TooltipIdNode,				2, 1);
			s_dictCommonAttributes["TriggerStandardInput"]		= Entry(CommonAttributes.TriggerStandardInput,		2, 1);

			s_dictCommonAttributes["RequiresValue"]				= Entry(CommonAttributes.RequiresValue,			2, 2);
			s_dictCommonAttributes["PossibleRequiredValue"]		= Entry(CommonAttributes.PossibleRequiredValue,	2, 2);

			s_dictCommonAttributes["UseOnlyVarAccess"]			= Entry(CommonAttributes.UseOnlyVarAccess,			2, 3);
			s_dictCommonAttributes["PossibleOnlyVarAccess"]		= Entry(CommonAttributes.PossibleOnlyVarAccess,		2, 3);
			s_dictCommonAttributes["UseDefaultToggleTapVariable"] = Entry(CommonAttributes.UseDefaultToggleTapVariable, 2, 3);
			// First pass: gather every flag into one mask and create an empty entry for each
			// distinct introduction version.
			foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.KeyValuePair<CommonAttributes, uint>> entry in s_dictCommonAttributes)
			{
				s_allCommonAttrs |= entry.Value.Key;
				if (!s_IntroductionVersionToAllowedAttributes.ContainsKey(entry.Value.Value))
					s_IntroductionVersionToAllowedAttributes[entry.Value.Value] = 0;
			}
			// Second pass: each flag joins every version key not smaller than its own introduction
			// value, so a key's set holds all flags introduced at or below it. For example, if the
			// values for (0,0), (2,1), (2,2), (2,3) increase in that order, the (2,2) key gets the
			// (0,0), (2,1) and (2,2) flags but not UseOnlyVarAccess.
			foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.KeyValuePair<CommonAttributes, uint>> entry in s_dictCommonAttributes)
			{
				System.Collections.Generic.HashSet<uint> versions = new System.Collections.Generic.HashSet<uint>();
				foreach (uint ver in s_IntroductionVersionToAllowedAttributes.Keys)
					if (ver >= entry.Value.Value)
						versions.Add(ver);
				foreach (uint ver in versions)
					s_IntroductionVersionToAllowedAttributes[ver] = s_IntroductionVersionToAllowedAttributes[ver] | entry.Value.Key;
			}
		}

		private static System.Collections.Generic.KeyValuePair<CommonAttributes, uint> Entry(CommonAttributes attr, int majorVer, int minorVer)
		{
			// Packs the flag with the version value that Common.LanguageModelVersion computes from
			// the major and minor numbers.
			return new System.Collections.Generic.KeyValuePair<CommonAttributes, uint>(attr, Common.LanguageModelVersion(majorVer, minorVer));
		}

		public bool HasAttribute(CommonAttributes ca, out bool bNoCommon)
		{
			// Passes version 0, so the allowed set looked up or derived for that value decides
			// bNoCommon.
			return HasAttribute(ca, 0, out bNoCommon);
		}
		public bool HasAttribute(CommonAttributes ca, uint currentLanguageModelVersion, out bool bNoCommon)
		{
			// Attention: We distinguish "= false" and "maybe not set"
			//   the condition is only true, if "there is one common attribute which is definitly not defined on this level of attributes set"
			bNoCommon = ((ca & s_allCommonAttrs) == 0);
			// Known versions use their cached set; a version value not yet seen derives one and
			// caches it.
			if (!bNoCommon)
			{
				CommonAttributes valid;
				if (s_IntroductionVersionToAllowedAttributes.TryGetValue(currentLanguageModelVersion, out valid))
					bNoCommon = ((valid & ca) == 0);
				else
				{
					bNoCommon = CheckForNonCommonByUnknownLanguageModelVersion(ca, currentLanguageModelVersion);
				}
			}

			// Presence itself is decided by the flag bits along the chain, falling back to the
			// default-value table; bNoCommon does not change the return value.
			TypeNodeAttributes tnaFound = RecursivelyFindAttributesContainingAttribute(ca);
			if (tnaFound == null)
			{
				// older versions (formerly VisuElemsRepository) used to supply a default value
				if (DefaultValueAttributes.IsDefaultValue(ca)) 
					return true; 
			}
			return (tnaFound != null);
		}

		/// <summary>
		/// for unknown library versions, we must evaluate if one attribute is removed
		/// if it was not valid for the newest known one, then it is not valid for the future, too!
		/// in addition we cache the result for further checks
		/// </summary>
		private bool CheckForNonCommonByUnknownLanguageModelVersion(CommonAttributes ca, uint currentLanguageModelVersion)
		{
			// Picks the largest known version not above the requested one; for example, a request
			// for a value between the (2,2) and (2,3) values reuses the (2,2) set. The result is
			// stored under the requested value in the shared static table, so later calls hit the
			// cache.
			uint maxKnownVer = 0;
			foreach (uint ver in s_IntroductionVersionToAllowedAttributes.Keys)
				if (ver <= currentLanguageModelVersion && ver > maxKnownVer)
					maxKnownVer = ver;
			s_IntroductionVersionToAllowedAttributes[currentLanguageModelVersion] = s_IntroductionVersionToAllowedAttributes[maxKnownVer];
			return ((s_IntroductionVersionToAllowedAttributes[currentLanguageModelVersion] & ca) == 0);
		}

		private TypeNodeAttributes RecursivelyFindAttributesContainingAttribute(CommonAttributes ca)
		{
			if (!RecursiveAttributes.IsRecursive(ca))
			{
				// Non-recursive attributes are tested on this level's bits only.
				if ((_ulAttributes & (ulong)ca) != 0)
					return this;
				else
					return null;
			}
			TypeNodeAttributes2 tna = this;
			while(true)
			{
				if ((tna._ulAttributes & (ulong)ca) != 0)
					return tna;
				// The cast throws InvalidCastException if a parent is a plain TypeNodeAttributes.
				TypeNodeAttributes2 tnaNext = (TypeNodeAttributes2) tna.m_Parent;
				if (tnaNext == null)
					break;
				tna = tnaNext;
			}
			return null;
		}
		protected override void DoAttributeUpdatesWork()
		{
			// Converts first so the flag bits reflect converted names; bits are rebuilt here
			// from the current attributes, so removing an attribute clears its flag.
			base.DoAttributeUpdatesWork();
			// Only names found in the static table set a bit; other attributes stay in the
			// hashtable without a flag.
			_ulAttributes = 0;
			foreach (DictionaryEntry entry in m_htAttributes)
			{
				System.Collections.Generic.KeyValuePair<CommonAttributes, uint> ca;
				if (s_dictCommonAttributes.TryGetValue((string)entry.Key, out ca))
					_ulAttributes |= (ulong)ca.Key;
			}
		}
		public override void RemoveAttribute(string stAttr)
		{
			base.RemoveAttribute(stAttr);
			System.Collections.Generic.KeyValuePair<CommonAttributes, uint> ca;
			// Clears the bit directly because RemoveAttribute does not run the update pass that
			// would rebuild the mask.
			if (s_dictCommonAttributes.TryGetValue(stAttr, out ca))
				_ulAttributes &= ~(ulong)ca.Key;
		}

		public override object Clone()
		{
			TypeNodeAttributes2 tna = new TypeNodeAttributes2();
			CloneBase(tna);
			// Assigned after CloneBase so the copy's mask equals the source's even when the End
			// inside CloneBase skipped the update pass.
			tna._ulAttributes = _ulAttributes;
			 tna.AfterClone();
			return tna;
		}
	}
}
