namespace PELTELOR.ElreVia.InputAssistant
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Views;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Abstrakte Basisklasse für alle Implementierungen der IInputAssistantItem-Interfaces.
	/// </summary>
	public abstract class InputAssistantItemBase : IInputAssistantItem5
	{
		/// <summary>
		/// Der einfache Name des Items.
		/// </summary>
		protected string _stName;
		/// <summary>
		/// Der qualifizierte Name des Items.
		/// </summary>
		protected string _stQualifiedName;
		/// <summary>
		/// Der Ursprung des Items.
		/// </summary>
		protected string _stOrigin;
		/// <summary>
		/// Children keyed by simple name; a second child with the same name is ignored, not
		/// replaced.
		/// </summary>
		private LSortedList<string, IInputAssistantItem> _items;
		/// <summary>
		/// <c>true</c> wenn die Kinder dynamisch ermittelt werden.
		/// </summary>
		protected bool _bDynamic;
		/// <summary>
		/// Der IAPreCompileContext des Items.
		/// </summary>
		protected IAPreCompileContext _iapcc;

		/// <summary>
		/// Abstrakte Methode zum Hinzufügen der Kinder eines Intelligent CodeSense-Items.
		/// </summary>
		public abstract void FillChildren();

		/// <summary>
		/// Gibt die HTML-Dokumentation des Items zurück.
		/// </summary>
		public abstract string HtmlDocumentation {get;}

		/// <summary>
		/// Gibt den Kommentar des Items zurück.
		/// </summary>
		public abstract string Comment {get;}

		/// <summary>
		/// Gibt die dem Item zugewiesene Icon zurück.
		/// </summary>
		public abstract Icon Icon {get;}

		/// <summary>
		/// Gibt an, ob das Item selektierbar ist.
		/// </summary>
		public abstract bool Selectable {get; set;}

		/// <summary>
		/// Gibt den Typ des zugrundeliegenden Identifiers zurück.
		/// </summary>
		public abstract string Type {get;}

		/// <summary>
		/// Fügt die Intelligent CodeSense-Vorschläge zu Hashtabelle <paramref name="items"/> hinzu.
		/// </summary>
		/// <param name="stAccessPath">Der Zugriffspfad.</param>
		/// <param name="items">Die Hashtabelle in die die Intelligent CodeSense-Vorschläge gefügt werden.</param>
		public abstract void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);

		/// <summary>
		/// Ermittelt den gesetzt-sein des \see ItemFlags. Abstrakte Methode.
		/// </summary>
		/// <param name="itemFlag">Die Art des Flags.</param>
		/// <returns>
		/// <c>true</c> falls <paramref name="itemFlag"/> gesetzt ist, ansonsten <c>false</c>.</returns>
		public abstract bool GetFlag(ItemFlags itemFlag);

		/// <summary>
		/// Liefert den natürlichen GVL-Prefix-Namen, falls vorhanden, andernfalls <c>null</c>.
		/// </summary>
		public abstract string GVLPrefix {get;}

		/// <summary>
		/// Erzeugt ein <c>InputAssistantItemBase</c>.
		/// </summary>
		/// <param name="iapcc">Zu verwendender IAPreCompileContext.</param>
		/// <param name="stName">Der einfache Name des Items.</param>
		/// <param name="stQualifiedName">Der qualifizierte Name des Items.</param>
		/// <param name="stOrigin">Der Ursprung des Items.</param>
		/// <param name="bDynamic"><c>true</c> wenn AddIntelliSenseItems dynamische Elemente einfügt, ansonsten <c>false</c>.</param>
		public InputAssistantItemBase(IAPreCompileContext iapcc, string stName, string stQualifiedName, string stOrigin, bool bDynamic) 
		{
			// Both names are required because Name and QualifiedName return them unchanged and
			// callers use them as dictionary keys.
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if (stQualifiedName == null)
			{
				throw new ArgumentNullException("stQualifiedName");
			}
			_iapcc = iapcc;

			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_stOrigin = stOrigin;
			_bDynamic = bDynamic;
		}

		/// <summary>
		/// Erzeugt ein <c>InputAssistantItemBase</c>.
		/// </summary>
		/// <param name="iapcc">Zu verwendender IAPreCompileContext.</param>
		/// <param name="stName">Der einfache Name des Items.</param>
		/// <param name="stQualifiedName">Der qualifizierte Name des Items.</param>
		/// <param name="bDynamic"><c>true</c> wenn AddIntelliSenseItems dynamische Elemente einfügt, ansonsten <c>false</c>.</param>
		public InputAssistantItemBase(IAPreCompileContext iapcc, string stName, string stQualifiedName, bool bDynamic) 
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			if (stQualifiedName == null)
			{
				throw new ArgumentNullException("stQualifiedName");
			}
			// This overload leaves the origin null; subclasses may supply a fallback in Origin.
			_iapcc = iapcc;                
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_bDynamic = bDynamic;
		}

		/// <summary>
		/// TemplateMethod - Fügt dem Item das Child-Item <paramref name="item"/> hinzu.
		/// </summary>
		/// <param name="item">Das hinzuzufügende Child-Item</param>
		public void AddItem(IInputAssistantItem item) 
		{
			if (item == null) 
			{
				throw new ArgumentNullException("item");
			}
			if (_items == null) 
			{
				_items = new LSortedList<string, IInputAssistantItem>();
			}
			// The first child with a given name wins; later ones with the same name are silently
			// dropped.
			if (!_items.ContainsKey(item.Name)) 
			{
				_items.Add(item.Name, item);
			}
		}

		/// <summary>
		/// Liefert die Anzahl der Child-Items.
		/// </summary>
		public int ItemCount 
		{
			get 
			{
				if (_items == null) {
					return 0;
				}
				return _items.Count;
			}
		}

		/// <summary>
		/// Liefert die Child-Items als Array.
		/// </summary>
		/// <returns>Die Child-Items als Array.</returns>
		public IInputAssistantItem[] GetItems()
		{
			// Dynamic items fill their children lazily on the first request; when FillChildren
			// adds nothing, it runs again on every call.
			if (_items == null && _bDynamic)
			{
				FillChildren();
			}

			if (_items != null)
			{
				// A copy, so callers cannot change the internal list through the returned array.
				IInputAssistantItem[] items = new IInputAssistantItem[_items.Count];
				_items.Values.CopyTo(items, 0);
				return items; 
			}
			// Never null, so callers can iterate without checking.
			return new IInputAssistantItem[0];
		}

		#region IInputAssistantItem Members

		/// <summary>
		/// Liefert den einfachen Namen des Items.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// Liefert den qualifizierten Namen des Items.
		/// </summary>
		public string QualifiedName
		{
			get 
			{
                string nameSpace = Namespace;
                IPreCompileContext7 pcc7 = null;
                if(_iapcc != null)
                {
                    pcc7 = _iapcc.PCC as IPreCompileContext7;
                }
                // The namespace is only prefixed when the context demands qualified access, e.g.
                // namespace "Lib" and name "Foo" give "Lib.Foo".
                if (pcc7 != null && pcc7.QualifiedAccessOnly && !string.IsNullOrEmpty(nameSpace))
				{
					return nameSpace + "." + _stQualifiedName;
				}
				else
				{
                    return _stQualifiedName; 
                }
			}
		}

		/// <summary>
		/// Liefert den Namespace des Items.
		/// </summary>
		public virtual string Namespace
		{
			get 
			{
                if (_iapcc != null && _iapcc.Namespace != null)
                {
                    return _iapcc.Namespace;
                }
                else
                {
                    // Empty rather than null, so callers can test with IsNullOrEmpty alone.
                    return string.Empty;
                }
			}
		}

		/// <summary>
		/// Liefert/setzt den Ursprung des Items.
		/// </summary>
		public virtual string Origin 
		{
			get { return _stOrigin; }
			set { _stOrigin = value; }
		}

		/// <summary>
		/// Liefert den <c>IPreCompileContext</c> des Items.
		/// </summary>
		public IPreCompileContext PreCompileContext
		{
       		get
			{
				if (_iapcc == null)
				{
					return null;
				}
				return _iapcc.PCC;
			}
		}

		/// <summary>
		/// Liefert den <c>IAPreCompileContext</c> des Items.
		/// </summary>
		public IAPreCompileContext IAPreCompileContext
		{
			get { return _iapcc; }
		}

		/// <summary>
		/// Liefert die <c>IDirectVariable</c>-Adresse des Items.
		/// </summary>
		public virtual IDirectVariable Address
		{
			get
			{
				return null;
			}
		}
		#endregion

		/// <summary>
		/// <c>ToString</c>.
		/// </summary>
		/// <returns>Name des Items als <c>ToString</c>.</returns>
		public override string ToString()
		{
			return Name;
		}

	}
}
