/*
 * Defines the "library-management" feature group that the library feature settings attach to, with
 * localized name and description.
 */
#region #using Directives

using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	#region #Declarations

	[TypeGuid("{F73F7CC2-7DA4-408f-8590-909EF6039810}")]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
        #region IFeatureGroupProvider members

		public string Id
		{
			get { return "library-management"; }
		}

		public string Name
		{
			get { return Strings.FeatureGroupProvider_Name; }
		}

		public string Description
		{
			get { return Strings.FeatureGroupProvider_Description; }
		}

        #endregion

        #region #Properties

		internal static Guid TypeGuid
		{
			get
			{
				// Reads the GUID from this class's own TypeGuid attribute, so the attribute and
				// the settings' group link cannot drift apart; the attribute must remain, or the
				// cast yields null and reading Guid throws.
				return ((TypeGuidAttribute)(Attribute.GetCustomAttribute(typeof(FeatureGroupProvider), typeof(TypeGuidAttribute), false))).Guid;
			}
		}
        #endregion
	}
	#endregion
}
