using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Provides all identifiers that are needed for a label of a jump.
	/// </summary>
	[TypeGuid("{7D940416-942F-460e-AABC-086AC7347B38}")]
	public class SFCJumpLabelsInputAssistantCategory : IInputAssistantCategory
	{
		private string _stName;

		/// <summary>
		/// Constructor
		/// </summary>
		public SFCJumpLabelsInputAssistantCategory()
		{
			_stName = Strings.GetString("InputAssistantCategory.Labels.Name");
		}

		#region IInputAssistantCategory Member

		/// <summary>
		/// The name of the category.
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// True is the category has a structured view.
		/// </summary>
		public bool EnableStructuredView
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns all items of the category.
		/// </summary>
		/// <param name="bStructuredView">true if items of the structured view are returned.</param>
		/// <param name="nProjectHandle">Handle of the project.</param>
		/// <param name="objectGuid">Guid of the object.</param>
		/// <returns>All items of the category.</returns>
		public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(
			bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			// Only the first embedded object whose type implements ISFCImplementationObject is
			// used; the loop returns on it, so later matches are never examined.
			Type[] types
				= APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).EmbeddedObjectTypes;

			for (int i = 0; i < types.Length; ++i)
				if (typeof(ISFCImplementationObject).IsAssignableFrom(types[i]))
				{
					// The index i from the stub's type list is used to pick from the object's
					// embedded objects, so both lists must stay in the same order.
					ISFCImplementationObject implementation
						= APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object.EmbeddedObjects[i]
							as ISFCImplementationObject;

					SFCLabelItemCollector collector = new SFCLabelItemCollector();

					//
					// Collect labels of all existing steps.
					//
					implementation.Root.Accept(collector);

					// Labels come from steps and parallel branches found anywhere below the root,
					// including inside branches and macros.
					return collector.Items;
				}

			// Null, not an empty array, when the object embeds no SFC implementation.
			return null;
		}

		#endregion
	}
}
