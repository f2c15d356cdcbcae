namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System.Drawing;
	using System.Collections.Generic;
	using System.Diagnostics;
	
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;

	/// <summary>
	/// Describes a visual element which can be created through a wizard.
	/// </summary>
	[DebuggerDisplay("{_stIECTypeName}")]
	public sealed class VisualElementDescription : IconSupportingDescription {
		private string _stIECTypeName;
		
		/// <summary>
		/// The IEC type name identifies the element for creation and comparison; the display name
		/// is for the user only.
		/// </summary>
		internal VisualElementDescription(Icon icon, string stIECTypeName, string stDisplayName) : base(icon, stDisplayName) {
			this._stIECTypeName = stIECTypeName;
		}
		
		/// <summary>
		/// Gets the IEC type name of the visual element.
		/// </summary>
		/// <value>The IEC type name of the visual element.</value>
		internal string IECTypeName {
			get {
				return this._stIECTypeName;
			}
		}

		#region Factory methods
		/// <summary>
		/// Gets a collection of visual element descriptions implementing a given interface.
		/// </summary>
		/// <param name="stInterface">The name of the interface which the descriptions must all implement.</param>
		/// <returns>A collection of <see cref="VisualElementDescription"/> instances.</returns>
		internal static ICollection<VisualElementDescription> GetVisualElementsImplementingInterface(string stInterface) {
			// Assumes an active profile that supports IVisualizationProfile2; otherwise profile is
			// null and the next access throws.
			IVisualizationProfileManager profileMgr = (IVisualizationProfileManager)
													   ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualizationProfileManager).FullName);
			IVisualizationProfile2 profile = profileMgr.ActiveProfile as IVisualizationProfile2;
			
			List<VisualElementDescription> lstToUse = new List<VisualElementDescription>();
			IVisualElementIdentification[] arIdentifications = profile.RepositoryProfile.Content.Elements;
			if(arIdentifications != null) {
				foreach(IVisualElementIdentification identification in arIdentifications) {
					// Only identifications of the seventh interface version can be queried for
					// interfaces, so older ones are skipped.
					IVisualElementIdentification7 identification7 = identification as IVisualElementIdentification7;
					if(identification7 != null && identification7.IsInterfaceImplemented(stInterface)) {
						Icon icon = null;
						Icon[] arIcons = identification7.SmallIcons;
						// Only the first small icon is used; an element without icons gets a null
						// icon and is drawn as text only.
						if(arIcons != null && 0 < arIcons.Length) {
							icon = arIcons[0];
						}
						VisualElementDescription desc = new VisualElementDescription(
							icon, identification7.TypeName, identification7.LocalizedName);
						lstToUse.Add(desc);
					}
				}
			}
			return lstToUse;
		}
		#endregion
	}
}
