namespace PELTELOR.ElreVia.InputAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
	
	/// <summary>
	/// Liefert Eigenschaften einer einzelnen Parameter.
	/// </summary>
	class ParameterInputAssistantItem : InputAssistantItemBase, IParameterInputAssistantItem
	{
		#region IInputAssistantItem Members

		private IDataElement4 m_elem;
        private Icon m_icon;
        private bool m_selectable;
        private long m_id;
        private uint m_moduleType;
        private uint m_instance;

        /// <summary>
        /// Erzeugt ein neues ParameterInputAssistantItem.
        /// </summary>
        /// <param name="nProj">Der zu der Parameter passende Projekt.</param>
        /// <param name="gdDevice">Die Device-Id.</param>
        /// <param name="elemPath">Der Pfad der Datenelemente bis zum Parameter.</param>
        /// <param name="iConnectorId">Die Connector-Id.</param>
        /// <param name="lId">Die Id.</param>
        /// <param name="uiModuleType">Modultyp des Ziel-Parameters (Ein-/Ausgang des physikalischen Moduls).</param>
        /// <param name="uiInstance">Instanznummer (Nummer der Task) des Ziel-Parameters (Ein-/Ausgang des physikalischen Moduls).</param>
        public ParameterInputAssistantItem(int nProj, Guid gdDevice, IDataElement4[] elemPath, 
            int? iConnectorId, long lId, uint uiModuleType, uint uiInstance) 
			: base(null, elemPath[elemPath.Length - 1].VisibleName, GetParamName(nProj, gdDevice, iConnectorId, lId, elemPath), false) 
		{
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);

			m_elem = elemPath[elemPath.Length - 1];
			// Only elements with a base type can be selected.
			m_selectable = m_elem.HasBaseType;
			
            m_id = lId;
            m_moduleType = uiModuleType;
            m_instance = uiInstance;
			
			m_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
		}

		private static string GetParamName(int nProj, Guid gdDevice, int? iConnectorId, long lId, IDataElement4[] elemPath)
		{
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);
			
			string stDottedDevice = APEnvironment.ObjectMgr.GetDottedFullName(nProj, gdDevice);

            // Connector id in lowercase hex, or "/" when there is none; e.g. 26 becomes "1a".
            string stConnIDHexa = (iConnectorId != null) ? ((int)iConnectorId).ToString("x") : "/";
			string acessed = "";
			string fullName = elemPath[0].VisibleName;
			for(int i = 1; i < elemPath.Length; i++)
			{
				// The access part uses identifiers and skips the first element, while the display
				// part uses visible names of all elements.
				acessed += "." + elemPath[i].Identifier;
				fullName += "." + elemPath[i].VisibleName;
			}
			
			// For device "D", connector 26, id 255 and path [A,B] this gives
			// "param::D:1a:ff.B_id:A.B".
			return String.Format("param::{0}:{1}:{2:x}{3}:{4}", stDottedDevice, stConnIDHexa, lId, acessed, fullName);
		}

		/// <summary>
		/// Liefert den Kommentar des Items.
		/// </summary>
		public override string Comment
		{
			get
			{
				return DataElement.Description;
			}
		}

		/// <summary>
		/// Liefert die Beschreibung des Items in HTML.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				LStringBuilder builder = new LStringBuilder();

				builder.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">");
				builder.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				builder.AppendLine("<html>");
				builder.AppendLine("<body>");
				builder.AppendLine("<font face='Tahoma, Arial' size='-1'>");
				builder.AppendLine(DataElement.Description);
				builder.AppendLine("</font>");
				builder.AppendLine("</body>");
				builder.AppendLine("</html>");

				return builder.ToString();
			}
		}

		/// <summary>
		/// Liefert die dem Item zugewiesene Icon.
		/// </summary>
		public override System.Drawing.Icon Icon
		{
			get { return m_icon; }
		}

		/// <summary>
		/// Liefert/setzt die Selektierbarkeit des Items.
		/// </summary>
		public override bool Selectable
		{
			get
			{
				return m_selectable;
			}
			set
			{
				m_selectable = value;
			}
		}

		/// <summary>
		/// Liefert den Typ des Datenelements des Items.
		/// </summary>
		public override string Type
		{
            get { return DataElement.GetTypeString(); }
        }
		
		#endregion	

		#region IParameterInputAssistantItem

		/// <summary>
		/// Liefert die DataElement des Items.
		/// </summary>
		public IDataElement DataElement
		{
			get { return m_elem; }
		}

        /// <summary>
        /// Liefert die Bit-Offset des Items.
        /// </summary>
        public int BitOffset
        {
            // The bit offset is truncated to int; larger values do not fit.
            get { return (int)m_elem.GetBitOffset(); }
        }


        /// <summary>
        /// Liefert die Id des Items.
        /// </summary>
        public long Id
        {
            get { return m_id; }
        }


        /// <summary>
        /// Liefert den Modultyp des Items.
        /// </summary>
        public uint ModuleType
        {
            get { return m_moduleType; }
        }


        /// <summary>
        /// Liefert das Instance-Flag des Items.
        /// </summary>
        public uint Instance
        {
            get { return m_instance; }
        }


		#endregion

		/// <summary>
		/// Fügt die Intelligent CodeSense-Vorschläge zu Hashtabelle <paramref name="items"/> hinzu.
		/// </summary>
		/// <param name="stAccessPath">Der Zugriffspfad.</param>
		/// <param name="items">Die Hashtabelle in die die Intelligent CodeSense-Vorschläge gefügt werden.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			if (stAccessPath == string.Empty || stAccessPath == ".")
			{
				if (!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
                else
				{
					// On a name clash the first parameter stays and no qualified alternative is
					// added.
					return;
				}
			}
			else
			{
				string[] accessParts;
                accessParts = stAccessPath.Split(new char[] { '.' });

				// Comparison ignores case, so uppercasing the name has no effect on the result.
				if (String.Equals(accessParts[0], Name.ToUpper(), System.StringComparison.InvariantCultureIgnoreCase))
				{
					string stPath = "";
					if (accessParts.Length > 1)
					{
						stPath = stAccessPath.Remove(0, accessParts[0].Length + 1);
					}
					else
					{
						stPath = stAccessPath.Remove(0, accessParts[0].Length);
					}

					// Children are never filled for parameters, so this loop only visits items
					// added with AddItem.
					foreach (IInputAssistantItem2 item in GetItems())
					{
                        if (item != null)
                        {
						    item.AddIntelliSenseItems(stPath, items);
                        }
                    }
				}
			}
		}

		/// <summary>
		/// FillChildren nicht behandelt, ein Blatt.
		/// </summary>
		public override void FillChildren() 
		{
		}
	
		/// <summary>
		/// Ermittelt den gesetzt-sein des \see ItemFlags.
		/// </summary>
		/// <param name="itemFlag">Die Art des Flags.</param>
		/// <returns>
		/// <c>true</c> falls <paramref name="itemFlag"/> gesetzt ist, ansonsten <c>false</c>.</returns>
		public override bool GetFlag(ItemFlags itemFlag) 
		{
			return false;
		}

		/// <summary>
		/// Liefert den natürlichen GVL-Prefix-Namen, falls vorhanden, andernfalls <c>null</c>.
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}
	}
}
