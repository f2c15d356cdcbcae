/*
 * Holds the parsed form of a module declaration: its name, an optional implementing entry, an
 * optional imports entry, its sections and its source position. All are fixed at construction and
 * read through the IMDeclSyn properties. ToString rebuilds a one-line header from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Validation;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	#region MDeclSyn
	internal class MDeclSyn: IMDeclSyn
	{
		// --- construction
		public MDeclSyn(EntrySyn eName, EntrySyn eImplementedBy, EntrySyn eImports, IList<ISecSyn> secs, ISourcePos pos) {
			// Name, sections and position are required; the implementing and imports entries may
			// be null and are then left out of ToString.
			if (eName == null || secs == null || pos == null) {
				throw new ArgumentNullException("MDecl");
			}
			m_eName = eName;
			m_eImplementedBy = eImplementedBy;
			m_eImports = eImports;
			m_secs = secs;
			m_pos = pos;
		}
		// --- query
		public IEntrySyn ModuleName			{get {return m_eName; }}
		public IEntrySyn ImplementedBy		{get {return m_eImplementedBy; }}
		public IEntrySyn Imports			{get {return m_eImports; }}
		public IList<ISecSyn> Sections		{get {return m_secs; }}
		public ISourcePos Pos				{get {return m_pos; }}

		public override string ToString() {
			String stImplementedBy = ImplementedBy == null ? "" : "IMPLEMENTED_BY " + ImplementedBy.Name + " ";
			String stImports = Imports == null ? "" : "IMPORTS " + Imports.Name;
			// Example: with name M, implementer X and no imports, this gives "MODULE M
			// IMPLEMENTED_BY X " with the trailing space kept.
			return String.Format("MODULE {0} {1}{2}", ModuleName.Name, stImplementedBy, stImports);
		}
		private EntrySyn m_eName;
		private EntrySyn m_eImplementedBy;
		private EntrySyn m_eImports;
		private IList<ISecSyn> m_secs;
		private ISourcePos m_pos;
	}
	#endregion
}
