/*
 * Creates a StringRef node naming a string under the string namespace. It also adds a String entry
 * to that language's Language node in the shared Strings section unless the string is already
 * registered, and keeps the identifier for the Name property.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class StringRefBuilder : BuilderBase, IBuilderStringRef
	{
		private string _name;

		public StringRefBuilder(BuilderContext context, string stLanguage, string stIdentifier, string stValue) : base(context)
		{
			if (stLanguage == null || stLanguage == "") stLanguage = "en";
			if (stIdentifier == null | stIdentifier == "") throw new ArgumentNullException("stIdentifier");
			// A null or empty value throws before anything is registered.
			if (stValue == null | stValue == "") throw new ArgumentNullException("stValue");
		
			bool bFound = CheckUniqueStringRef(stLanguage, stIdentifier, stValue);

			string stStringRef;
			// The first English value for an identifier becomes its default. For example, en
			// "Speed" and then de "Drehzahl" for the same identifier gives a German StringRef with
			// text "Speed", while the German String entry holds "Drehzahl".
			if(stLanguage == "en")
			{
				stStringRef = stValue;
				if(_context.StringDefaults.ContainsKey(stIdentifier) == false)
					_context.StringDefaults.Add(stIdentifier, stValue);
			}
			else
			{
				_context.StringDefaults.TryGetValue(stIdentifier, out stStringRef);
				// A non-English reference with no English default uses its own value.
				if(stStringRef == null)
					stStringRef = stValue;
			}

			_xmlElement = new NodeBuilder("StringRef", stStringRef);
			_xmlElement.AddStringAttribute("name", _context.StringNamespace + ":" + stIdentifier);
			_name = stIdentifier;

			// A string that is already registered gets only its reference node, not a second
			// String entry.
			if (bFound)
				return;

			NodeBuilder Item = new NodeBuilder("String", stValue);
			Item.AddStringAttribute("identifier", stIdentifier);

			NodeBuilder xmlLanguage = null;
			// The Language node is created once per language code and cached in the context for
			// later strings.
			_context.StringLanguages.TryGetValue(stLanguage, out xmlLanguage);
			if (xmlLanguage == null) 
			{
				xmlLanguage = new NodeBuilder("Language");
				xmlLanguage.AddStringAttribute("lang", stLanguage);
				_context.Strings.AppendChild(xmlLanguage);
				_context.StringLanguages.Add(stLanguage, xmlLanguage);
			}

			xmlLanguage.AppendChild(Item);
		}

		public string Name {get {return _name;}}
	}
}
