#region Using Directives
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region PropertyViewFactory
	/// <summary>
	/// Factory, that created PropertyView objects.
	/// </summary>
	[TypeGuid("{458169A4-3ABD-4340-AB70-8B75496D76AA}")]
	public class PropertyViewFactory : IViewFactory
	{
		#region IViewFactory Members
		/// <summary>
		/// A Description for the View the Factory is creating.
		/// </summary>
		/// <value>returns Strings.PropertyViewFactory_Description</value>
		public string Description
		{
			get
			{
				return Strings.PropertyViewFactory_Description;
			}
		}

		/// <summary>
		/// Return The View, this Factory is creating.
		/// </summary>
		/// <value>Instance of a <see cref="PropertyView"/> object.</value>
		/// <returns></returns>
		public IView Create()
		{
			// Each call yields a new, independent view instance.
			return new PropertyView();
		}


		/// <summary>
		/// A Name for the View the Factory is creating.
		/// </summary>
		/// <value>Must not be null.</value>
		/// <returns>Strings.PropertyViewFactory_Name</returns>
		public string Name
		{
			get
			{
				return Strings.PropertyViewFactory_Name;
			}
		}

		/// <summary>
		/// Get a small icon that is descriptive for the View the Factory is creating.
		/// </summary>
		/// <value>Retruns resource icon</value>
		/// <returns>null if an small icon is not available.</returns>
		public Icon SmallIcon
		{
			get
			{
                return Strings.PropertyViewSmall;   
			}
		}

		/// <summary>
		/// Get a large icon that is descriptive for the View the Fcatory is creating.
		/// </summary>
		/// <value>Returns same icon as small one because we need only 1 icon</value>
		/// <returns>null if an large icon is not available.</returns>
		public Icon LargeIcon
		{
            get
            {
                // Both icon sizes return the same resource, so a change to SmallIcon changes
                // LargeIcon too.
                return this.SmallIcon;
            }
		}

		/// <summary>
		/// Readonly Guid of our Factory
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the guid from the TypeGuid attribute on this class, so the attribute must
				// stay in place; without it attrs is empty and indexing it throws.
				object[] attrs = typeof(PropertyViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false);

				return ((TypeGuidAttribute)attrs[0]).Guid;
			}

		}
		#endregion
	}
	#endregion
}
