namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
	#region Using Directives
	
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	
	#endregion /Using Directives
	
	/// <summary>
	/// Input assistant category for inserting expressions representing application instances.
	/// </summary>
	/// <remarks>
	/// created 26.04.2010 <br/>
	/// last change 28.04.2010 <br/>
	/// </remarks>
	[TypeGuid("{44872AE4-8066-4D0B-B00E-636ADD4D7724}")]
	public class ApplicationInputAssistantCategory : IInputAssistantCategory
	{
		#region Fields
		
		/// <summary>
		/// The name of the category.
		/// </summary>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		private string m_stName = Strings.Applications;
		
		#endregion /Fields
		#region IInputAssistantCategory Members
		
		//----------------------------------------------------------------
		/// <summary>
		/// Gets the items of this category.
		/// The location where this category is offered to the user
		/// determines if the complete search path is passed or (e.g. in
		/// tutorial projects) the starting object.
		/// </summary>
		/// <param name="bStructuredView">if true, the structured view option was chosen by the user;
		/// false otherwise.</param>
		///<param name="nProjectHandle">Handle of the project, where the requesting 
		/// object is located in. Used to get for example project specific media.</param>
		/// <param name="objectGuid">the object guid of the requesting object which called the item, maybe null.
		///  The structured view decides how to handle this guid.</param>
		/// <returns>The items exported by this category. Must not be null.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
		            // The structured view flag is ignored because EnableStructuredView is always
		            // false.
		            return CollectItems(nProjectHandle, objectGuid);
		}
		
		public string Name
		{
		   get
		   {
		      return m_stName;
		   }
		   set
		   {
		      m_stName = value;
		   }      
		}
		
		public bool EnableStructuredView
		{
		   get
		   {
		      return false;
		   }
		}
		
		#endregion /IInputAssistantCategory Members
		#region Private Methods
		
		private ApplicationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdRequestingObj)
		{
		            ApplicationInputAssistantItem[] items = null;
		
		            // No requesting object means no context, so an empty array is returned rather
		            // than null, since callers must not get null.
		            if (Guid.Empty.Equals(gdRequestingObj))
		            {
		               items = new ApplicationInputAssistantItem[0];
		               return items;
		            }
		
		            // The requester stub is fetched but the list is not filtered by it: every
		            // application in the project is offered.
		            IMetaObjectStub mosRequester = APEnvironment.ObjectMgr.GetMetaObjectStub(nRequestingProjHandle, gdRequestingObj);
		            List<IMetaObjectStub> aMetaObjectStub = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllMetaObjectStubs(nRequestingProjHandle, typeof(IApplicationObject));
		            List<ApplicationInputAssistantItem> aApplicationInputAssistantItem = new List<ApplicationInputAssistantItem>();
		            foreach (IMetaObjectStub mos in aMetaObjectStub)
		            {
		               // Each item shows the full application name and keeps the stub so its guid
		               // can be returned on selection.
		               aApplicationInputAssistantItem.Add(new ApplicationInputAssistantItem(APEnvironment.ObjectMgrUtilities.GetFullApplicationName(mos), mos));
		            }
		            items = new ApplicationInputAssistantItem[aApplicationInputAssistantItem.Count];
		            // The list is copied into a fixed array, in the order the object manager
		            // returned the stubs.
		            aApplicationInputAssistantItem.CopyTo(items);
		            return items;
		}
		
		#endregion /Private Methods
	}
}
