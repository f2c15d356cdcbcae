/*
 * Routes runtime notifications to the engine's message service, using the richest interface that
 * service supports. Error, Warning and Information each test for IMessageService5 first, passing
 * it a details callback and an args object. OnRuntimeNotificationDetails later receives those args
 * and shows their formatted Details text as an information message. Failing that, IMessageService3
 * gets the same component, class, error and info fields without a callback. A plain service gets
 * only the dialog text, under a key that depends on the level. Exception is reported exactly as
 * Error.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// argument for the details event handler of runtime notifications
	/// </summary>
	public class RuntimeNotificationEventArgs : System.EventArgs
	{
		/// <summary>
		/// These fields are set once by the constructor and afterwards only read by Details.
		/// </summary>
		private string _sCmpName;
		private uint _uiCmpId;
		private int _iClassID;
		private int _iErrorID;
		private int _iInfoID;
		private string _sInfoText;

		public RuntimeNotificationEventArgs(string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			_sCmpName = sCmpName;
			_uiCmpId = uiCmpId;
			_iClassID = iClassID;
			_iErrorID = iErrorID;
			_iInfoID = iInfoID;
			_sInfoText = sInfoText;
		}

		public string Details
		{
			get
			{
				LStringBuilder detailText = new LStringBuilder();

				// Fills the localized format string with component name, component id, class,
				// error and info ids; the info text is not part of the result.
				detailText.AppendFormat(Strings.RuntimeNotificationDetails, _sCmpName, _uiCmpId, _iClassID, _iErrorID, _iInfoID);

				return detailText.ToString();
			}
		}
	}

	/// <summary>
	/// simple imlementation using the MessageService and a Details Dialog
	/// </summary>
	public class RuntimeNotificationHandler : IRuntimeNotificationHandler
	{
		public void OnRuntimeNotificationDetails(object sender, EventArgs e)
		{
			// Expects the RuntimeNotificationEventArgs that ErrorWithDetails, WarningWithDetails
			// or InformationWithDetails was given together with this handler.
			RuntimeNotificationEventArgs args = e as RuntimeNotificationEventArgs;
			APEnvironment.MessageService.Information(args.Details, "InfoRuntimeNotificationEventArgs");
		}

		public void Exception(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			Error(sDialogText, sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
		}

		public void Error(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			// Both casts are taken up front, but IMessageService5 is tested first, so a service
			// implementing both interfaces gets the details variant.
			IMessageService3 oService3 = APEnvironment.Engine.MessageService as IMessageService3;
			IMessageService5 oService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (oService5 != null)
			{
				// A fresh args object is built for each message, so each details callback shows
				// the fields of its own notification.
				RuntimeNotificationEventArgs args = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				oService5.ErrorWithDetails(sDialogText, new EventHandler(this.OnRuntimeNotificationDetails), args, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);	
			}
			else if (oService3 != null)
			{
				oService3.Error(sDialogText, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
				// Last fallback: the component and error fields are dropped, and only the dialog
				// text reaches the user.
				APEnvironment.MessageService.Error(sDialogText, "OnlineManager.RuntimeNotificationError");
			}
		}

		/// <summary>
		/// Same three-level choice as Error, using warning calls and its own fallback key.
		/// </summary>
		public void Warning(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			IMessageService3 oService3 = APEnvironment.Engine.MessageService as IMessageService3;
			IMessageService5 oService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (oService5 != null)
			{
				RuntimeNotificationEventArgs args = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				oService5.WarningWithDetails(sDialogText, new EventHandler(this.OnRuntimeNotificationDetails), args, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else if (oService3 != null)
			{
				oService3.Warning(sDialogText, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
				APEnvironment.MessageService.Warning(sDialogText, "OnlineManager.RuntimeNotificationWarning");
			}
		}

		/// <summary>
		/// Same three-level choice as Error, using information calls and its own fallback key.
		/// </summary>
		public void Information(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText)
		{
			IMessageService3 oService3 = APEnvironment.Engine.MessageService as IMessageService3;
			IMessageService5 oService5 = APEnvironment.Engine.MessageService as IMessageService5;
			if (oService5 != null)
			{
				RuntimeNotificationEventArgs args = new RuntimeNotificationEventArgs(sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
				oService5.InformationWithDetails(sDialogText, new EventHandler(this.OnRuntimeNotificationDetails), args, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else if (oService3 != null)
			{
				oService3.Information(sDialogText, "OnlineManager.RuntimeNotification", sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sInfoText);
			}
			else
			{
				APEnvironment.MessageService.Information(sDialogText, "OnlineManager.RuntimeNotificationInfo");
			}
		}
	}
}
