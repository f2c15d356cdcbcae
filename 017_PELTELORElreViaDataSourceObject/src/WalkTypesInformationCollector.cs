/*
 * Records which property names were seen for each type signature during a compilation walk, and
 * answers whether a name already exists in any ancestor type. PropertyFound fills a map from
 * signature id to property names; IsPropertyDeclaredInBaseClass checks each ancestor id from
 * GetBaseClassSignatureIds, which resolves bases through the compile context and caches each
 * chain. A base type's properties are only found if PropertyFound ran for them before the query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Helper class to collect information during a compilation walk about the types found during the walk.
	/// </summary>
	public class WalkTypesInformationCollector
	{
		#region Member

		private ICompileContext _comcon;

		/// <summary>
		/// Signature id to its ancestor chain, nearest base first: for C derived from B derived
		/// from A, C maps to [B, A].
		/// </summary>
		private Dictionary<int, List<int>> _dictClassHierarchy = new Dictionary<int, List<int>>();
		/// <summary>
		/// The inner dictionary serves as a set of property names; its values are always null.
		/// </summary>
		private Dictionary<int, Dictionary<string, object>> _dictKnownProperties = new Dictionary<int, Dictionary<string, object>>();

		#endregion



		#region Construction

		public WalkTypesInformationCollector(ICompileContext comcon)
		{
			if (comcon == null)
				throw new ArgumentNullException("comcon");

			_comcon = comcon;
		}

		#endregion



		#region Public Functions

		public void PropertyFound(IVariable variable, ISignature signature)
		{
			Debug.Assert(null != variable, "variable != null");
			Debug.Assert(null != signature, "signature != null");

			Dictionary<string, object> dictProperties;
			if (!_dictKnownProperties.TryGetValue(signature.Id, out dictProperties))
			{
				dictProperties = new Dictionary<string, object>();
				_dictKnownProperties.Add(signature.Id, dictProperties);
			}

			// Indexer assignment makes a repeated name a no-op instead of throwing.
			dictProperties[variable.Name] = null;
		}

		public bool IsPropertyDeclaredInBaseClass(IVariable variable, ISignature signature)
		{
			List<int> lstBaseClasses = GetBaseClassSignatureIds(signature);
			foreach (int iBaseClassSignatureId in lstBaseClasses)
			{
				Dictionary<string, object> dictProperties;
				if (!_dictKnownProperties.TryGetValue(iBaseClassSignatureId, out dictProperties))
					continue;

				if (dictProperties.ContainsKey(variable.Name))
					return true;
			}

			return false;
		}

		#endregion



		#region Private Functions

		private List<int> GetBaseClassSignatureIds(ISignature sign)
		{
			List<int> lstBaseClasses;
			if (!_dictClassHierarchy.TryGetValue(sign.Id, out lstBaseClasses))
			{
				lstBaseClasses = new List<int>();
				// Caching the list before recursing means a repeated id returns the partly filled
				// list rather than recursing again.
				_dictClassHierarchy.Add(sign.Id, lstBaseClasses);
				// -1 marks no base; an id the context cannot resolve also ends the chain.
				if (-1 != sign.BaseSignatureId)
				{
					ISignature baseSign = _comcon.GetSignatureById(sign.BaseSignatureId);
					if (null != baseSign)
					{
						lstBaseClasses.Add(sign.BaseSignatureId);
						List<int> lstBaseBaseClasses = GetBaseClassSignatureIds(baseSign);
						lstBaseClasses.AddRange(lstBaseBaseClasses);
					}
				}
			}

			return lstBaseClasses;
		}

		#endregion
	}
}
