using System;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents the common properties of sections and items
	/// </summary>
	[Serializable]
	abstract class AbstractAnnotation : IHasAnnotation
	{
		/// <summary>
		/// Our annotation
		/// </summary>
		protected string _stAnnotation;

		/// <summary>
		/// Our annotation
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[LocalizedDisplayName("PropertyGridAnnotationDisplayNameAttribute")]
		[LocalizedDescription("PropertyGridAnnotationDescriptionAttribute")]
		public string Annotation
		{
			get
			{
				return _stAnnotation;
			}

			// No check is made, so null and empty text are both kept as given.
			set
			{
				_stAnnotation = value;
			}
		}
	}
}
