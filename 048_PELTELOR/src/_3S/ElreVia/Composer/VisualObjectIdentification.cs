/*
 * Holds a Guid and a library display name as a mutable pair. Clear resets both to their empty
 * values.
 */
using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
    internal class VisualObjectIdentification : IVisualObjectIdentification
	{
		private Guid m_Guid;
		private string m_LibName;

		public VisualObjectIdentification(Guid guid, string libName)
		{
			m_Guid = guid;
			m_LibName = libName;
		}

		#region IVisualObjectIdentification Members

		public Guid ObjectGuid
		{
			get
			{
				return m_Guid;
			}
			set
			{
				m_Guid = value;
			}
		}
		public string LibraryDisplayName
		{
			get
			{
				return m_LibName;
			}
			set
			{
				m_LibName = value;
			}
		}

		#endregion

		#region Methods

		public void Clear()
		{
			// After Clear, ObjectGuid equals Guid.Empty and LibraryDisplayName is string.Empty
			// rather than null.
			m_Guid = Guid.Empty;
			m_LibName = string.Empty;
		}

		#endregion
	}
}
