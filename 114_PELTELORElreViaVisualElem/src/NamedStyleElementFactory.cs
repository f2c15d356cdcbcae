/*
 * Creates named style colors and fonts on request by passing each call's arguments unchanged to a
 * new NamedStyleColor or NamedStyleFont, so callers using INamedStyleElementFactory get instances
 * without referring to those concrete types.
 */
using Cnt=PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using Visu=PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The TypeGuid lets the plugin system find and create this factory; no code shown here
	/// instantiates it.
	/// </summary>
	[TypeGuid("{5301F5EF-C052-42E0-B633-19A8F5B09064}")]
	[SuppressMessage("Microsoft.Design", 
		"CA1812:AvoidUninstantiatedInternalClasses", 
					 Justification="Factory is created by metadata plugin system.")]
	internal sealed class NamedStyleElementFactory : INamedStyleElementFactory
	{
		#region INamedStyleElementFactory Members

		public INamedStyleColor CreateColorInstance(System.Drawing.Color c, string stCanonicalName)
		{
			return new NamedStyleColor(c, stCanonicalName);
		}

		public INamedStyleFont CreateFontInstance(string stStyleEntryName, 
                                                  string stFontName, 
                                                  int    iFontSize, 
                                                  System.Drawing.FontStyle fontStyle, 
                                                  object color)
		{
			return new NamedStyleFont(stStyleEntryName, stFontName, iFontSize, fontStyle, color);
		}

		#endregion
	}
}
