/*
 * Creates trend recording objects for the object creation flow. It owns one wizard page whose name
 * text box also serves as the object name control. Create copies that text into the new object's
 * packet name, while the batch overload leaves the packet name as CreateInstance sets it.
 * AcceptsParentObject allows only trend recording managers for which trend recording is not
 * disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// Factory responsible for creating new instances of trend recording objects
	/// </summary>
	[TypeGuid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}")]
	internal sealed class TrendRecordingObjectFactory : IObjectFactory
	{
		/// <summary>
		/// One page per factory, reused by every Create call.
		/// </summary>
		private TrendRecordingWizardPage _wizard = new TrendRecordingWizardPage();
		
		#region IObjectFactory Member
		
		public Control WizardPage
		{
			get { return _wizard; }
		}
		
		public Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}
		
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}
		
		public IObject Create()
		{
			TrendRecordingObject trendRecordingObject = TrendRecordingObject.CreateInstance();

			// ObjectNameControl returns the wizard's text box, so this check only guards the cast.
			if (_wizard.ObjectNameControl is TextBox)
			{
				// Name the packet the same as the object
				TextBox nameTextBox = (TextBox)_wizard.ObjectNameControl;
				trendRecordingObject.Packet.PacketName = nameTextBox.Text;
			}

			return trendRecordingObject;
		}
		
		public IObject Create(string[] stBatchArguments)
		{
			// The batch arguments are ignored.
			return TrendRecordingObject.CreateInstance();
		}
		
		public Type[] EmbeddedObjectTypes
		{
			// No embedded object types, which matches the case the refactoring support accepts.
			get { return null; }
		}
		
		public System.Guid Namespace
		{
			get { return TrendRecordingObject.TREND_RECORDING_CLASS_NAMESPACE;}
		}

		public string Name
		{
			get { return Strings.TrendRecordingObjectName; }
		}
		
		public string Description
		{
			get { return Strings.TrendRecordingObjectDescription; }
		}
		
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingSmall.ico"); }
		}
		
		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingLarge.ico"); }
		}
		
		public string ObjectBaseName
		{
			get { return "TrendRecording"; }
		}
		
		public Type ObjectType
		{
			get { return typeof(TrendRecordingObject); }
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			bool acceptsParentObject = parentObject is ITrendRecordingManagerObject;
			if (acceptsParentObject)
			{
				// Both conditions must hold: the parent is a manager, and trend recording is not
				// disabled for it.
				acceptsParentObject = !Utilities.IsTrendRecordingDisabled(parentObject);
			}
			return acceptsParentObject;
		}

		#endregion
	}
}
