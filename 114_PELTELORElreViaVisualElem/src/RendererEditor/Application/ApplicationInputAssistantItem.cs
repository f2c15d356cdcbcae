namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
	#region Using Directives
	
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	
	#endregion /Using Directives
	
	/// <summary>
	/// Input assistant items representing application instances.
	/// </summary>
	/// <remarks>
	/// created 26.04.2010 <br/>
	/// last change 26.04.2010 <br/>
	/// </remarks>
	internal sealed class ApplicationInputAssistantItem : IInputAssistantItem
	{
		#region Fields
		
		/// <summary>
		/// The name of the item.
		/// </summary>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		private string _stQualifiedName = string.Empty;
		
		/// <summary>
		/// The MO-stub of the application behind the item.
		/// </summary>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 28.04.2010 <br/>
		/// </remarks>
		private IMetaObjectStub _mosApplication = null;
		
		#endregion /Fields
		
		#region Construction
		
		//----------------------------------------------------------------
		/// <summary>
		/// Creates a new instance of <see cref="ApplicationInputAssistantItem"/>.
		/// </summary>
		/// <param name="stQualifiedName">The qualified name.</param>
		/// <param name="mosApplication">The application MO-stub.</param>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		internal ApplicationInputAssistantItem(string stQualifiedName, IMetaObjectStub mosApplication)
		{
		           _stQualifiedName = stQualifiedName;
		           _mosApplication = mosApplication;
		}
		
		#endregion /Construction
		#region IInputAssistantItem Members
		
		public bool Selectable
		{
		   get { return true; }
		}
		
		public string HtmlDocumentation
		{
		   get { return null; }
		}
		
		public IInputAssistantItem[] GetItems()
		{
		   // Null: application items are leaves with no children.
		   return null;
		}
		
		public string Name
		{
		   get { return _stQualifiedName; }
		}
		
		public string Type
		{
		   get { return null; }
		}
		
		public Icon Icon
		{
		   get
		   {
		      // The icon is fetched from the resource manager on every access, not cached.
		      return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
		   }
		}
		
		
		public string QualifiedName
		{
		   // Returns "name|guid" with the guid in default format without braces;
		   // PerformButtonClick splits on '|' and re-adds braces before parsing. Throws if the
		   // stub is null.
		   get { return _stQualifiedName + "|" + _mosApplication.ObjectGuid; }
		}
		#endregion
	}
}
