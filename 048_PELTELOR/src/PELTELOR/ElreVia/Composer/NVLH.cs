/*
 * Creates network variable list objects and links them to a sending GVL and a task, and fills in
 * the network-variable settings of a GVL. Both kinds of change are also offered as reversible
 * undoable actions, built on GenericObjAction with a do delegate and an undo delegate. Object
 * creation and folder placement are delegated to ObjHelper. The receiver action snapshots the
 * NVL's current sender and task when the action is built, whereas the net-var action's undo simply
 * clears the settings.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Helper class for creating and manipulation NVL object in the project's object manager.
	/// </summary>
	static class NVLH 
	{
		#region Consts

		/// <summary>
		/// Class id handed to ObjHelper.CreateInstance so the component manager builds an
		/// INVLObject.
		/// </summary>
		static readonly Guid GUID_NVL_OBJECT = new Guid("{722BC402-E00B-490a-8138-0A7D01B3426E}");
		
		#endregion

		#region NVL-creation

		/// <summary>
		/// An empty gdApp makes AddObjToFolder use the POU view; any other value uses the device
		/// view. bEditable is passed as false, so the new NVL always gets an AutoGenProperty.
		/// </summary>
		public static Guid Create(int nProj, Guid gdApp, Guid gdFolder, string stName)
		{
			INVLObject nvl = ObjHelper.CreateInstance<INVLObject>(GUID_NVL_OBJECT);
			Guid gd = ObjHelper.AddObjToFolder(nProj,
				stName,
				gdFolder,
				nvl,
				gdApp == Guid.Empty,
				false);
			return gd;
		}

		public static void SetNVLReceiver(INVLObject nvl, Guid gdGVLSender, string stTaskName)
		{
			nvl.SenderGVLGuid = gdGVLSender;
			nvl.TaskName = stTaskName;
		}

		public static IReversableUndoableAction SetNNVLReceiverAction(int nProj, Guid gdNVL, 
			Guid gdGVLSender, string stTaskName)
		{
			// The original values are read here, when the action is built, so undo restores the
			// state from that moment even if Redo runs much later.
			INVLObject nvl = OH.Resolve<INVLObject>(nProj, gdNVL);
			Guid gdGVLSenderOrig = nvl.SenderGVLGuid;
			string stTaskNameOrig = nvl.TaskName;
			return new GenericObjAction<INVLObject>(
				nProj,
				gdNVL,
				delegate(INVLObject nvlObj)
				{
					SetNVLReceiver(nvlObj, gdGVLSender, stTaskName);
				},
				delegate(INVLObject nvlObj)
				{
					SetNVLReceiver(nvlObj, gdGVLSenderOrig, stTaskNameOrig);
				},
				Strings.Gen_H_Act_SetNetNVLReceiver,
				Strings.Gen_H_Act_ResetNetNVLReceiver);
		}

		public static void SetNetVarProperties(
			GVLObject.IGVLObject2 gvl,
			TimeSpan tsInterval,
			int iListId,
			string stTaskName)
		{
			// Fixed settings: UDP, checksum on, no acknowledge, packed and cyclic. For example, a
			// 100 ms interval becomes "t#100ms" and list id 5 becomes "5", formatted with
			// invariant culture.
			GVLObject.INetVarProperties nvp = gvl.CreateNetVarProperties();
			nvp.Acknowledge = false;
			nvp.Checksum = true;
			nvp.Interval = ObjHelper.TimespanToMsLiteral(tsInterval);
			nvp.ListIdentifier = iListId.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			nvp.PackVariables = true;
			nvp.ProtocolName = "UDP";
			nvp.TaskName = stTaskName;
			nvp.TransmitCyclic = true;
			gvl.NetVarProperties = nvp;
		}

		public static void ResetNetVarProperties(GVLObject.IGVLObject2 gvl)
		{
			// A null value removes the GVL's network-variable settings altogether.
			gvl.NetVarProperties = null;
		}

		public static IReversableUndoableAction SetNetVarPropertiesAction(
			int nProj,
			Guid gdGVL,
			TimeSpan tsInterval,
			int iListId,
			string stTaskName)
		{
			return new GenericObjAction<GVLObject.IGVLObject2>(
				nProj,
				gdGVL,
				delegate(GVLObject.IGVLObject2 gvl)
				{
					SetNetVarProperties(gvl, tsInterval, iListId, stTaskName);
				},
				delegate(GVLObject.IGVLObject2 gvl)
				{
					// Undo clears the settings to null instead of restoring whatever the GVL held
					// before Redo.
					ResetNetVarProperties(gvl);
				},
				Strings.Gen_H_Act_SetNetVarProperties,
				Strings.Gen_H_Act_ResetNetVarProperties);
		}

		#endregion
	}
}
