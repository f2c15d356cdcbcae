/*
 * Stores named string attributes of a type node in a hashtable and can chain to a parent set, so
 * lookups of attributes classed as recursive walk up to the nearest ancestor holding them. Each
 * addition runs an update pass that adds implicit attributes and converts names and values, unless
 * conversion is already marked done. BeginAddAttributes and EndAddAttributes bracket a batch so
 * the pass runs once at the end. A missing attribute may still answer through the default-value
 * table. DeepCopy also copies the parent chain.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{D1BC1121-8169-4A91-9E0E-6AE6FF936BD6}")]
	[StorageVersion("3.3.0.0")]
	public class TypeNodeAttributes : GenericObject2, ITypeNodeAttributes, IEnumerable
	{
		[DefaultSerialization("TypeNodeAttributesData"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected Hashtable m_htAttributes = new CaseInsensitiveHashtable();

		[DefaultSerialization("ConvDone"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected bool _bAttrConversionDone = false;

		/// <summary>
		/// Nesting depth of Begin/EndAddAttributes brackets. Updates are held back while it is
		/// above zero, and each Begin needs a matching End or updates stay off.
		/// </summary>
		private int _nAddingAttributes = 0;

		protected TypeNodeAttributes m_Parent = null;

		#region ITypeNodeAttributes members

		public void AddAttribute(string stAttr, bool bDoConversion)
		{
			AddAttribute(stAttr, string.Empty, bDoConversion);
		}

		public void AddAttribute(string stAttr)
		{
			AddAttribute(stAttr, false);
		}

		public virtual void RemoveAttribute(string stAttr)
		{
			// Removal skips the update pass and touches only this level, not the parent chain.
			m_htAttributes.Remove(stAttr);
		}

		public void BeginAddAttributes()
		{
			_nAddingAttributes ++;
		}

		public void EndAddAttributes()
		{
			EndAddAttributes(false);
		}
		public void EndAddAttributes(bool bDoConversion)
		{
			_nAddingAttributes --;
			// Only the outermost End triggers the update pass; the flag passed to inner Ends is
			// ignored.
			if (_nAddingAttributes == 0)
				DoAttributeUpdates(bDoConversion);
		}

		public void AddAttribute(string stAttr, string stValue)
		{
			AddAttribute(stAttr, stValue, false);
		}

		public void AddAttribute(string stAttr, string stValue, bool bDoConversion)
		{
			m_htAttributes[stAttr] = stValue;
			if (_nAddingAttributes == 0)
				DoAttributeUpdates(bDoConversion);
		}

		public bool HasAttribute(string stAttr)
		{
			TypeNodeAttributes tna = RecursivelyFindAttributesContainingAttribute(stAttr);
			if (tna == null)
			{
				// older versions (formerly VisuElemsRepository) used to supply a default value
				if (DefaultValueAttributes.IsDefaultValue(stAttr)) 
					return true; 
			}
			return (tna != null);
		}

		public string GetAttributeValue(string stAttr)
		{
			TypeNodeAttributes tna = RecursivelyFindAttributesContainingAttribute(stAttr);
			if (tna == null)
			{
				// older versions (formerly VisuElemsRepository) used to supply a default value
				if (DefaultValueAttributes.IsDefaultValue(stAttr)) 
					return DefaultValueAttributes.DefaultValue(stAttr);
			}
			// Reached with tna null only when no default exists, so an unknown attribute throws
			// ArgumentException instead of returning null.
			if (tna == null || !tna.m_htAttributes.ContainsKey(stAttr))
				throw new System.ArgumentException("TypeNodeAttributes do not contain Attribute", stAttr);

			return (string)tna.m_htAttributes[stAttr];
		}

		public bool AttributeConversionDone
		{
			get
			{	
				return _bAttrConversionDone;
			}
			set
			{
				_bAttrConversionDone = value;
			}
		}
		#endregion

		private void ConvertAttributes(IAttributeConverter conv)
		{
			Hashtable htNew = new CaseInsensitiveHashtable();
			foreach (DictionaryEntry entry in m_htAttributes)
			{
				string stAttrNew = conv.GetConvertedAttribute((string)entry.Key);
				string stValueNew = conv.GetConvertedValue((string)entry.Key, (string)entry.Value);
				// A null converted name drops the attribute and a null converted value becomes an
				// empty string. If two names convert to the same new name, whichever is enumerated
				// last wins.
				if (stAttrNew == null)
					continue;
				if (stValueNew == null)
					stValueNew = string.Empty;
				htNew[stAttrNew] = stValueNew;
			}
			// The table is replaced rather than edited in place because a Hashtable cannot be
			// modified while it is enumerated.
			m_htAttributes = htNew;
		}

		protected void DoAttributeUpdates(bool bUpdateAlways)
		{
			// Runs when conversion is not yet marked done, or whenever the caller forces it.
			if (!_bAttrConversionDone | bUpdateAlways)
			{
				DoAttributeUpdatesWork();
			}
		}

		protected virtual void DoAttributeUpdatesWork()
		{
			AddImplicitAttributes(new ImplicitAttributesAdder());
			ConvertAttributes(new AttributeSetConverter());
		}

		internal void SetParent(TypeNodeAttributes parent)
		{
			m_Parent = parent;
		}

		private TypeNodeAttributes RecursivelyFindAttributesContainingAttribute(string stAttr)
		{
			// Attributes not classed as recursive, except names starting with ChecksumIdChild, are
			// looked up on this level only.
			if (!RecursiveAttributes.IsRecursive(stAttr) && !stAttr.StartsWith("ChecksumIdChild"))
			{
				if (m_htAttributes.ContainsKey(stAttr))
					return this;
				else
					return null;
			}
			TypeNodeAttributes tna = this;
			while(true)
			{
				if (tna.m_htAttributes.ContainsKey(stAttr))
					return tna;
				TypeNodeAttributes tnaNext = tna.m_Parent;
				if (tnaNext == null)
					break;
				tna = tnaNext;
			}
			return null;
		}

		#region Gets implicit attributes without changing own attributes
		private void AddImplicitAttributes(IImplicitAttributesAdder adder)
		{
			Hashtable imp = null;
			foreach (DictionaryEntry entry in m_htAttributes)
			{
				Hashtable implValues = adder.GetImplicitAttributes((string)entry.Key, (string)entry.Value);
				if (implValues != null)
				{
					foreach (DictionaryEntry implEntry in implValues)
					{
						// Implicit values never override an explicit attribute, and when two
						// attributes imply the same name the first one enumerated wins.
						if (!m_htAttributes.ContainsKey((string)implEntry.Key))
						{
							if (imp == null) imp = new CaseInsensitiveHashtable();
							if (!imp.ContainsKey((string)implEntry.Key))
								imp.Add((string)implEntry.Key, (string)implEntry.Value);
						}
					}
				}
			}
			// Collected first and added afterwards because the table being enumerated cannot
			// change during the loop.
			if (imp != null)
			{
				foreach (DictionaryEntry entry2 in imp)
				{
					System.Diagnostics.Debug.Assert(!m_htAttributes.ContainsKey((string)entry2.Key));
					m_htAttributes.Add(entry2.Key, entry2.Value);
				}
			}
		}
		#endregion

        public TypeNodeAttributes DeepCopy
		{
			get
			{
				TypeNodeAttributes tnaClone = (TypeNodeAttributes) this.Clone();
				TypeNodeAttributes tna = this;
				TypeNodeAttributes tnaCopy = tnaClone;
				// Clone does not carry the parent, so each ancestor is replaced by a deep copy and
				// the new chain shares no node with the original.
				while((tna = tna.m_Parent) != null)
				{
					tnaCopy.m_Parent = tna.DeepCopy;
					tnaCopy = tnaCopy.m_Parent;
				}
				return tnaClone;
			}
		}

		protected void CloneBase(TypeNodeAttributes tna)
		{
			// The flag is copied before adding, so when the source has already converted, the End
			// below skips re-running implicit additions and conversion on the copied values.
			tna._bAttrConversionDone = _bAttrConversionDone;
			try
			{
				tna.BeginAddAttributes();
				foreach (DictionaryEntry entry in m_htAttributes)
					tna.AddAttribute((string)entry.Key, (string)entry.Value);
			}
			finally
			{
				tna.EndAddAttributes();
			}
		}

		#region ICloneable Members

		public override object Clone()
		{
			TypeNodeAttributes tna = new TypeNodeAttributes();
			CloneBase(tna);
            tna.AfterClone();
			return tna;
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Enumerates DictionaryEntry pairs of this level only; parent attributes are not included.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_htAttributes.GetEnumerator();
		}

		#endregion
	}
}
