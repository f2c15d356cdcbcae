namespace PELTELOR.ElreVia.InputAssistant
{
	using System;
	using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Zuständig für das Einfügen der Standard-Datentypen in die Kategorie der Standard-POUs im Intelligent CodeSense-Fenster.
	/// </summary>
	[TypeGuid("{6922267C-ED90-4ab7-B273-8DA493EA6541}")]
	public class StandardTypesInputAssistantCategory : IStandardTypesInputAssistantCategory
	{
		/// <summary>
		/// Resolved once per instance when it is constructed; a later Name setter overrides it.
		/// </summary>
		private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardTypesInputAssistantCategory");

		#region IInputAssistantArguments Members

		/// <summary>
		/// Hat die Standardkategorie der Assistenten nicht.
		/// </summary>
		public IInputAssistantArgumentsFormatter ArgumentsFormatter
		{
			// This category never formats arguments; the setter discards any value so the
			// interface stays satisfied.
			get { return null; }
			set {}
		}
		
		#endregion

		#region IInputAssistantCategory Members

		AcceptOperatorEventHandler _callback;
		IInputAssistantItem[] _items;

		/// <summary>
		/// Gibt alle Items der übergebenen Kategorie in Form eines Arrays zurück. Der Parameter <paramref name="nProjectHandle"/> übergibt einen Verweis auf das zum InputAssistant-Dialog gehörige Projekt. Der Parameter <paramref name="objectGuid"/> übergibt eine Guid, der das Objekt in der Objektverwaltung des zugehörenden Projekts bestimmt, in dem sich der InputAssistant gerade öffnen soll.
		/// </summary>
		/// <param name="bStructuredView">
		/// Gibt an, ob die Items für strukurierte Ansicht gesammelt werden sollen oder nicht.</param>
		/// <param name="nProjectHandle">
		/// Ein Handle vom Typ <c>Int32</c>, das als Verweis auf das Projekt dient.</param>
		/// <param name="objectGuid">
		/// Eine GUID, die eine Zielobjekt-Referenz liefert. In diesem Fall das Standardprojekt.</param>
		/// <returns>
		/// Die gesammelten Items der Kategorie.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// The list is built once and then cached, so project handle, object and structured
			// view flag never change the result.
			if (_items == null)
			{
				// The callback in effect at the first call is baked into the cache; setting
				// CallbackOperator afterwards has no effect on items already collected.
				_items = Common.CollectStandardTypes(_callback);
			}
			return _items;
		}

		/// <summary>
		/// Einfacher Name der Assistant-Kategorie.
		/// </summary>
		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}

		/// <summary>
		/// Liefert den mit <paramref name="cfFlag"/> angegebenen Kategorie-Flag-Wert. Immer <c>false</c>, da keine Kategorie-Flags unterstützt werden.
		/// </summary>
		/// <param name="cfFlag">Das gesetzte/abzufragende Kategorieflag. \see CategoryFlags</param>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}

		/// <summary>
		/// Setzt den mit <paramref name="cfFlag"/> angegebenen Kategorie-Flag-Wert. Wird nicht verwendet, da keine Flags unterstützt werden.
		/// </summary>
		/// <param name="cfFlag">Das Flag setzen. \see CategoryFlags</param>
		/// <param name="bSetTrue">Das Flag ein= (true) oder ausschalten (false).</param>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
		}

		/// <summary>
		/// Diese Funktion gibt <c>true</c> zurück, wenn die Kategorie leeren Inhalt hat, dem entsprechend nicht angezeigt werden muss.
		/// </summary>
		/// <param name="nProjectHandle">
		/// Ein Handle vom Typ <c>Int32</c>, das als Verweis auf das Projekt dient.</param>
		/// <param name="objectGuid">
		/// Eine GUID, die eine Zielobjekt-Referenz liefert. In diesem Fall das Standardprojekt.</param>
		/// <returns>
		/// <c>true</c>, wenn die Kategorie leer ist.</returns>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			// Fills the same cache as GetItems, so whichever of the two runs first fixes the item
			// list.
			if (_items == null)
			{
				_items = Common.CollectStandardTypes(_callback);
			}
			// Null from the collector counts as empty, and a null cache is retried on the next
			// call.
			if (_items == null || _items.Length == 0)
			{
				return true;
			}
			return false;
		}

		#endregion

		#region IInputAssistantCategory2 Members

		/// <summary>
		/// Liefert immer <c>false</c>, da in der Standardkategorie keine Sortierung vorgenommen wird.
		/// </summary>
		public bool Sorted
		{
			get { return false; }
		}

		#endregion

		#region IInputAssistantCategory3 Members

		/// <summary>
		/// Liefert immer <c>false</c>, da die Argumente der Standardkategorie nicht unterstützt werden.
		/// </summary>
		public bool EnableWithArguments
		{
			get { return false; }
		}

		#endregion

		#region IInputAssistantCategory4 Members

		/// <summary>
		/// Liefert immer <c>false</c>, da die strukturierte Ansicht in der Standardkategorie nicht unterstützt wird.
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false;	}
		}

		#endregion

		#region IStandardTypesInputAssistantCategory Members

		/// <summary>
		/// Der Callback-Operator wird dazu benutzt um zu entscheiden, ob ein Operator angezeigt werden soll, oder nicht. Zur Ausführung des Callbacks rufen Sie in ihrer Implementation von IStandardTypesInputAssistantCategory.GetItems immer BaseCollectStandardTypes auf. Dieser Funktion schicken Sie dann den CallbackOperator mit woraufhin der Operator Gruppen filtern kann.
		/// </summary>
		public AcceptOperatorEventHandler CallbackOperator
		{
			// Must be set before the first GetItems or IsEmpty call to influence filtering.
			set { _callback = value; }
		}

		#endregion
	}
}
