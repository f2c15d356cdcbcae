/*
 * Defines a package entry that schedules a view, identified by its factory GUID, to open in the
 * next session of the current target profile, and that undoes this on removal. The item is read
 * from an XML element with a required ViewFactory GUID and an optional Annotation, or created
 * empty and edited through the property grid. Create, overwrite and delete each load the profile's
 * view startup configuration from the static s_cache. Each one changes it under an originator
 * string built from the installation key. Each then passes SaveConfiguration and the profile name
 * to FinalizeFrameConfiguration.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	using System.Xml;
	using System.ComponentModel;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Core.OnlineHelp;

	[Serializable]
	internal class AddViewItem : AbstractFrameConfigurationItem, IAddViewItem2, IItemRequiresTargetProfile, IItemRequiresEnvironmentPrerequisites, IHasAssociatedOnlineHelpTopic
	  {
		#region Fields (1)

		private Guid _viewFactoryGuid;

		#endregion Fields

		#region Constructors (2)

		internal AddViewItem(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			// The element may hold only ViewFactory and Annotation children and no attributes, and
			// this check runs before either value is read.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "ViewFactory", "Annotation");

			_viewFactoryGuid = XmlHelper.GetRequiredGuidElement (element, "ViewFactory");
			_stAnnotation = XmlHelper.GetOptionalStringElement (element, "Annotation");
		}

		/// <summary>
		/// The parameterless constructor leaves ViewFactoryGuid at Guid.Empty until it is set
		/// through the property.
		/// </summary>
		internal AddViewItem()
		{
		}

		#endregion Constructors

		#region Properties (2)

        /// <summary>
        /// Gibt die GUID der Sichtart an.
        /// </summary>
        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Guid)]
        [TypeConverter(typeof(GuidConverter))]
        [LocalizedDisplayName("PropertyGridAddViewItemDisplayNameAttributeViewFactory")]
        [LocalizedDescription("PropertyGridAddViewItemDescriptionAttributeViewFactory")]
        public Guid ViewFactoryGuid
        {
            get { return _viewFactoryGuid; }
            set { _viewFactoryGuid = value; }
        }

		[Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.AddView; }
		}

		[Browsable(false)]
		public override string NativeKindText
		{
			get { return "Add view"; }
		}

		[Browsable(false)]
		public override System.Collections.Generic.IEnumerable<string> LocalizedKindTexts
		{
			get { return GetLocalizedKindTexts("AddViewItem"); }
		}

		#endregion Properties

        #region Methods (13)

        public override string GetKindText()
		{
			return Resources.AddViewItem;
		}

		public override string GetDataText()
		{
			return _viewFactoryGuid.ToString();
		}

        /// <summary>
        /// Helpfile Keyword, weil das wegen Kompatibilität erstmals eingeführt werden musste, in diesem Fall kein Keyword
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Helpfile URL
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_AddView.htm";
        }

		/// <summary>
		/// The data id is the GUID's default string form, so every item naming the same view
		/// factory yields the same id.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			return ViewFactoryGuid.ToString();
		}

		/// <summary>
		/// The constant "1" matches what GetTargetChecksum returns when the view is already
		/// scheduled, so source and target are equal only in that case.
		/// </summary>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return "1";
		}

		/// <summary>
		/// Reads the cached startup configuration of the current target profile without changing
		/// it. Returns "1" when this view will open in the next session under this installation's
		/// originator, and null otherwise.
		/// </summary>
		public override string GetTargetChecksum(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// The assert is checked only in debug builds.
			System.Diagnostics.Debug.Assert(s_cache != null);
			IViewStartupConfiguration viewStartup = s_cache.LoadViewStartupConfiguration(context.CurrentTargetProfile);

			string sOriginator = GetOriginator(context);

			bool bOpenInNextSession = viewStartup.WillOpenViewInNextSession(ViewFactoryGuid, sOriginator);
			return bOpenInNextSession ? "1" : null;
		}

		/// <summary>
		/// Marks the view to open in the next session under this installation's originator, then
		/// hands SaveConfiguration and the profile name to FinalizeFrameConfiguration, which
		/// assigns bNeedRestart.
		/// </summary>
		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			System.Diagnostics.Debug.Assert (s_cache != null);
			IViewStartupConfiguration viewStartup = s_cache.LoadViewStartupConfiguration (context.CurrentTargetProfile);

			string sOriginator = GetOriginator(context);

			viewStartup.OpenViewInNextSession (this.ViewFactoryGuid, sOriginator);

			FinalizeFrameConfiguration (context, SaveConfiguration, context.CurrentTargetProfile, out bNeedRestart);
		}

		/// <summary>
		/// This is the callback that saves the cached startup configuration for one profile. A
		/// finalizationData that is null or not a string throws ArgumentException, and a completed
		/// save always reports that a restart is needed.
		/// </summary>
		private void SaveConfiguration (object finalizationData, out bool bNeedRestart)
		{
			string sTargetProfile = finalizationData as string;
			if (sTargetProfile == null)
				throw new ArgumentException ("finalizationData");

			System.Diagnostics.Debug.Assert (s_cache != null);

			s_cache.SaveViewStartupConfiguration(sTargetProfile);

			bNeedRestart = true;
		}

		/// <summary>
		/// Overwriting repeats the create step, which marks the view again and saves.
		/// </summary>
		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		/// <summary>
		/// Reverts the scheduling using the same originator that CreateTarget used, then saves
		/// through the same finalization path.
		/// </summary>
		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			if (context == null)
				throw new ArgumentNullException ("context");

			System.Diagnostics.Debug.Assert (s_cache != null);
			IViewStartupConfiguration viewStartup = s_cache.LoadViewStartupConfiguration (context.CurrentTargetProfile);

			string sOriginator = GetOriginator(context);

			viewStartup.RevertOpenViewInNextSession (this.ViewFactoryGuid, sOriginator);

			FinalizeFrameConfiguration (context, SaveConfiguration, context.CurrentTargetProfile, out bNeedRestart);
		}

		/// <summary>
		/// Builds the originator tag, for example InstallationKey abc gives
		/// "PackageManagement:abc". A null context or a null key throws ArgumentNullException.
		/// </summary>
		private string GetOriginator(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException ("context");
			if (context.InstallationKey == null)
				throw new ArgumentNullException ("context.InstallationKey");

			return string.Format("{0}:{1}", "PackageManagement", context.InstallationKey);
		}

		/// <summary>
		/// Changing view startup configuration needs no elevated rights, unlike the help items,
		/// whose base class returns true.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{
			return false;
		}

		#endregion Methods
	}
}
