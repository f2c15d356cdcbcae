/*
 * Answers, for each visual element type name, whether the element's description tree has any type
 * node carrying the Input attribute, and caches each answer. A single lazily created instance
 * holds the cache. Switching the primary project discards that instance, so later lookups rebuild
 * from empty.
 */
#pragma warning disable 618
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
	class InputInformationTool
	{
		static InputInformationTool s_Instance;
		
		CaseInsensitiveHashtable m_HasInputInfo = new CaseInsensitiveHashtable();

		InputInformationTool()
		{
			if(s_Instance != null)
				throw new InvalidOperationException("Only one instance of the PELTELOR.VisualElem.InputInformationTool allowed");
			// The handler is unsubscribed again in OnPrimaryProjectSwitched, so each instance
			// reacts to one project switch only.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
		}
		public static InputInformationTool Singleton
		{
			get
			{
				if(s_Instance == null)
					s_Instance = new InputInformationTool();
				return s_Instance;
			}
		}

		public bool HasConfigurableInputs(IVisualElem elem)
		{
			// The answer is computed only on the first query for a type name. Later calls with the
			// same name reuse the stored bool even if the description tree has changed since.
			if(!m_HasInputInfo.ContainsKey(elem.TypeName))
				m_HasInputInfo[elem.TypeName] = DoesHaveConfigurableInput(elem);
			return (bool)m_HasInputInfo[elem.TypeName];
		}

		/// <summary>
		/// This method is usually not called as its a singleton
		/// </summary>
		public void Reset()
		{
			m_HasInputInfo.Clear();
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PELTELOR.ElreVia.Core.PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			s_Instance = null;
		}
		
		private bool DoesHaveConfigurableInput(IVisualElem elem)
		{
			if(elem == null || elem.DescriptionTree == null)
				return false;
			ITypeNode[] tn = elem.DescriptionTree.TypeNodes;
			foreach(ITypeNode node in tn)
			{
				if(node.Attributes.HasAttribute("Input"))
				{
					return true;
				}
			}
			return false;
		}
	}
}
#pragma warning restore 618
