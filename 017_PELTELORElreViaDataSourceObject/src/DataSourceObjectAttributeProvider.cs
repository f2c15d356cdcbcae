namespace PELTELOR.ElreVia.DataSourceObject
{
	using System;
	using System.Reflection;
	using System.Collections;
	using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;

	#region DataSourceObjectAttributeProvider
	[TypeGuidAttribute("{878DCB55-68BF-4BCF-8F9A-25FB753375B2}")]
	internal class DataSourceObjectAttributeProvider : IAttributeProvider
	{
		#region IAttributeProvider implementation.

		#region Data members.
		private LList<IAttribute> _attributes = new LList<IAttribute>();
		#endregion

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="DataSourceObjectAttributeProvider"/> class.
		/// </summary>
		public DataSourceObjectAttributeProvider()
		{
			AddAttributes(typeof(DataSourceItemAttributes));
		}


		/// <summary>
		/// Gets the provided data source item attributes.
		/// </summary>
		/// <value>The provided data source item attributes.</value>
		public IEnumerable<IAttribute> ProvidedAttributes
		{
			get { return _attributes; }
		}
		#endregion

		#region Methods and properties.


		/// <summary>
		/// Adds the attributes.
		/// </summary>
		/// <param name="type">The <see cref="System.Type"/> containing attributes to add.</param>
		private void AddAttributes(Type type)
		{
			// Only public static string fields count, so constants and static readonly names of
			// DataSourceItemAttributes are both collected.
			FieldInfo[] fInfos = type.GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (FieldInfo fInfo in fInfos)
			{
				if (  typeof(string) == fInfo.FieldType)
				{
					string stName = fInfo.GetValue(null) as string;
					// Null or empty values are skipped, so no attribute with an empty name is
					// offered.
					if (!string.IsNullOrEmpty(stName))
					{
						_attributes.Add(new GenericAttribute(stName));
					}
				}
			}
		}

		#region GenericAttributes.
		private class GenericAttribute : IAttribute
		{
			#region Data members.
			private string _stName;
			#endregion 
			internal GenericAttribute(string stName)
			{
				_stName = stName;
			}

			#region Properties.
			public string Name
			{
				get { return _stName; }
			}

			#endregion
		}

		#endregion

		#endregion
	}

	#endregion
}
