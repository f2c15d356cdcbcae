/*
 * Creates a FileRef node that points to a file under the file namespace. It also adds a File entry
 * to that language's Language node in the shared Files section, unless the file is already
 * registered.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class FileRefBuilder : BuilderBase, IBuilderFileRef
	{
		public FileRefBuilder(BuilderContext context, string stLanguage, string stFileRefType, string stIdentifier, string stFileName) : base(context)
		{
			if (stLanguage == null || stLanguage == "") stLanguage = "en";
			// Only the "local" reference type is accepted; anything else, including null, throws.
			if (stFileRefType == null || stFileRefType != "local") throw new ArgumentOutOfRangeException("stFileRefType");
			if (stIdentifier == null | stIdentifier == "") throw new ArgumentNullException("stIdentifier");
			if (stFileName == null | stFileName == "") throw new ArgumentNullException("stFileName");

			// When this check returns true, the method returns below before a File entry is added,
			// and only the FileRef node is built.
			bool bFound = CheckUniqueFileRef(stLanguage, stIdentifier, stFileName);

			string stFileRef;
			// The first English file name for an identifier becomes its default. For example,
			// "logo" registered first as en "a.png" and then as de "b.png" gives a German FileRef
			// with text "a.png", while the German File entry lists "b.png".
			if(stLanguage == "en")
			{
				stFileRef = stFileName;
				if(_context.FileDefaults.ContainsKey(stIdentifier) == false)
					_context.FileDefaults.Add(stIdentifier, stFileName);
			}
			else
			{
				_context.FileDefaults.TryGetValue(stIdentifier, out stFileRef);
				// A non-English reference with no English default falls back to its own file name.
				if(stFileRef == null)
					stFileRef = stFileName;
			}

			_xmlElement = new NodeBuilder("FileRef", stFileRef);
			_xmlElement.AddStringAttribute("name", context.FileNamespace + ":" + stIdentifier);

			if (bFound)
				return;

			NodeBuilder Item = new NodeBuilder("File");
			Item.AddStringAttribute("identifier", stIdentifier);
			Item.AddStringAttribute("fileref", stFileRefType);
			Item.AppendChild("LocalFile", stFileName);

			NodeBuilder xmlLanguage = null;
			_context.FileLanguages.TryGetValue(stLanguage, out xmlLanguage);
			if (xmlLanguage == null) 
			{
				xmlLanguage = new NodeBuilder("Language");
				xmlLanguage.AddStringAttribute("lang", stLanguage);
				_context.Files.AppendChild(xmlLanguage);
				_context.FileLanguages.Add(stLanguage, xmlLanguage);
			}

			xmlLanguage.AppendChild(Item);
		}
	}
}
