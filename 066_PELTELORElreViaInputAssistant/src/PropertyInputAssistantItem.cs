namespace PELTELOR.ElreVia.InputAssistant
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Liefert Eigenschaften einer einzelnen Property.
	/// </summary>
	class PropertyInputAssistantItem : InputAssistantItemBase
	{
		private ISignature _signTopLevel;
		private string _stType;
		private Icon _icon;
		private bool _bSelectable;
		
		/// <summary>
		/// Erzeugt ein neues PropertyInputAssistantItem.
		/// </summary>
		/// <param name="assistantScope">Ein InputAssistantScope.</param>
		/// <param name="iapcc">Der zu der Property passende IAPreCompileContext.</param>
		/// <param name="signTopLevel">Die Top-Level-Signatur, die die Property enthält.</param>
		/// <param name="svNode">Der ISVNode der Property.</param>
		/// <param name="stName">Einfacher Name des neuen Items.</param>
		/// <param name="stQualifiedName">Qualifizierter Name des neuen Items.</param>
		/// <param name="bSelectable">Gibt das neue Item selektierbar ist.</param>
		/// <param name="bTransition">true eine Transition statt Property.</param>
		public PropertyInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signTopLevel, ISVNode svNode, string stName, string stQualifiedName, bool bSelectable, bool bTransition)
			: base(iapcc, stName, stQualifiedName, false)
		{
			_signTopLevel = signTopLevel;
			
			if (bTransition)
			{
				// Type text is shown only for selectable items; non-selectable ones have a null
				// type.
				_stType = bSelectable ? APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Transition") : null;
			}
			else
			{
				_stType = bSelectable ? Common.GetOperatorText(Operator.Property) : null;
			}

			_icon = assistantScope.GetIcon(svNode);
			_bSelectable = bSelectable;
		}

		#region IInputAssistantItem2 Members

		/// <summary>
		/// Liefert/setzt die Selektierbarkeit des Items.
		/// </summary>
		public override bool Selectable
		{
			get { return _bSelectable;}
			set { _bSelectable = value; }
		}

		#endregion

		#region IInputAssistantItem Members

		/// <summary>
		/// Liefert leere den Kommentar des Items.
		/// </summary>
		public override string Comment
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Liefert den qualifizierten Namen des Items in HTML.
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				LStringBuilder builder = new LStringBuilder();

				builder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
				
				builder.Append("<HTML>");
				builder.Append("<BODY FONT=\"Tahoma\">");

				builder.Append(QualifiedName);

				builder.Append("</BODY>");
				builder.Append("</HTML>");

				return builder.ToString();
			}
		}

		/// <summary>
		/// Liefert die auf den SignatureType basierende Type des Items.
		/// </summary>
		public override string Type
		{
			get { return _stType; }
		}

		/// <summary>
		/// Liefert die dem Item zugewiesene Icon.
		/// </summary>
		public override Icon Icon
		{
			get { return _icon; }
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
				// Properties are leaves, so only the top-level path adds anything; deeper paths
				// are ignored.
				if (!items.ContainsKey(Name))
				{
					items[Name] = this;
				}
				else
				{
					// Same clash rule as for signatures: add under "Namespace.Name" unless that
					// key or the existing item's qualified name already matches.
					if (!string.IsNullOrEmpty(Namespace))
					{
						string qualifierName = Namespace + "." + Name;
						string stTest = String.Empty;
						IInputAssistantItem4 item4 = items[Name] as IInputAssistantItem4;
						if (item4 != null)
						{
							stTest = item4.Namespace + "." + item4.Name;
						}
						if (!items.ContainsKey(qualifierName) && qualifierName != stTest)
						{
							items[qualifierName] = this;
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
			if (itemFlag == ItemFlags.IsGVL)
			{
				// Throws when no top-level signature was given, since it is not checked for null
				// here.
				if (_signTopLevel.POUType == Operator.Program)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Liefert den natürlichen GVL-Prefix-Namen, falls vorhanden, andernfalls <c>null</c>.
		/// </summary>
		public override string GVLPrefix
		{
			get
			{
				if (GetFlag(ItemFlags.IsGVL))
				{
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}
	}
}
