/*
 * Builds enumeration type (DUT) objects from a drive customization's soft-parameter enums and
 * stores them in a types folder under the drive customization folder of the parent application.
 * Both public methods turn the delimited enum list into "name := value" lines, remove the old
 * object, and add a new DUT keyed by the enum's EnumGuid. A DUT is added only when no node with
 * the generated name exists in the types folder or its parent. Errors in the removal and creation
 * steps are caught and ignored, so processing continues with the next step or enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Online;
using EvreZo.Common.SoftParameters;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using System.Windows.Forms;
using Seldelio.Common;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using Constants = Seldelio.Common.Constants;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
	class SoftParameterEnumDutManager
	{
		#region CreateParameterEnumDUTObjects
		/// <summary>
		/// Removes an enum's object by GUID only when deleteExisting is set or the enum has pending
		/// changes. Otherwise the existing DUT stays and the name check below skips creating a new
		/// one.
		/// </summary>
		public void CreateParameterEnumDUTObjects(IDriveCustomization driveCustomization, bool deleteExisting = false)
		{
			if (((IObject)driveCustomization).MetaObject != null)
			{
				IStructuredView sView = SystemInstances.ObjectMgr.GetStructuredView(SystemInstances.Engine.Projects.PrimaryProject.Handle, ElreviaObjectHelper.GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 typesFolder = GetTypesFolderNode(driveCustomization);

				foreach (ISoftParameterEnum enumParameter in driveCustomization.SoftParameterEnums)
				{
					string enumList = "";
					// The counter carries across entries, so an entry without a value takes the
					// previous value plus one. For entries A, B:=5, C this gives A := 0, B := 5, C
					// := 6.
					int currentValue = 0;
					foreach (string enumValue in enumParameter.EnumList.Split(Constants.SoftParameter.SoftParameterEnumDelimiter))
					{
						string enumListName = enumValue;
						if (enumListName.Contains(":="))
						{
							var tempName = enumListName.Replace(":=", ":");
							try
							{
								// The name is assigned before int.Parse runs. For B:=x the parse
								// throws, but the entry keeps the name B and the running counter
								// value.
								enumListName = tempName.Split(':')[0];
								currentValue = int.Parse(tempName.Split(':')[1]);
							}
							catch { }
						}

						// Empty entries add no line but still advance the counter. For A, (empty),
						// B this gives A := 0 and B := 2.
						if (!string.IsNullOrEmpty(enumListName))
							enumList += "\r\n\t" + ParameterNameGenerator.GetName(enumListName) + " := " + currentValue.ToString() + ",";
						currentValue++;
					}
					// The trailing comma is dropped.
					enumList = enumList.TrimEnd(',');

					string parameterName = ParameterNameGenerator.GetName(enumParameter.Name);

					try
					{
						// EndEdit is reached only when removal was attempted, and only if the
						// lookup and Remove calls did not throw.
						bool hasChanged = ((IEditableObjectCustom)enumParameter).HasChanges;
						if (deleteExisting || hasChanged)
						{
							ISVNode objectSVNode = sView.GetNode(enumParameter.EnumGuid);
							if (objectSVNode != null)
							{
								sView.Remove(objectSVNode);
							}

							((IEditableObjectCustom)enumParameter).EndEdit();
						}
					}
					catch { }

					try
					{
						// Both the types folder and its parent are checked, so a name already used
						// at either level is not added a second time.
						if (!ElreviaObjectHelper.NodeNamePresent(parameterName, typesFolder) &&
							!ElreviaObjectHelper.NodeNamePresent(parameterName, ((ISVNode)typesFolder).Parent as ISVNode2)
						   )
						{
							IDUTObject dut = ComponentManager.Singleton.CreateInstance<IDUTObject>(ElreviaObjectHelper.GUID_DUTOBJECT);
							(dut.Interface as ITextVarDeclObject).TextDocument.Text = "{attribute 'qualified_only'}\r\nTYPE " + parameterName + " :\r\n(" + enumList + "\r\n);\r\nEND_TYPE\r\n";
							((ISVNode)typesFolder).AddObject(enumParameter.EnumGuid, dut, parameterName, -1);
						}
					}
					catch { }
				}
			}
		}
		#endregion
		#region UpdateParameterEnumDUTObject
		/// <summary>
		/// Unlike the bulk method, this always removes the enum's old object, whether or not it has
		/// changes.
		/// </summary>
		public void UpdateParameterEnumDUTObject(IDriveCustomization driveCustomization, ISoftParameterEnum softParameterEnum)
		{
			if (((IObject)driveCustomization).MetaObject != null)
			{
				IStructuredView sView = SystemInstances.ObjectMgr.GetStructuredView(SystemInstances.Engine.Projects.PrimaryProject.Handle, ElreviaObjectHelper.GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 typesFolder = GetTypesFolderNode(driveCustomization);

				string enumList = "";
				int currentValue = 0;
				foreach (string enumValue in softParameterEnum.EnumList.Split(Constants.SoftParameter.SoftParameterEnumDelimiter))
				{
					string enumListName = enumValue;
					if (enumListName.Contains(":="))
					{
						var tempName = enumListName.Replace(":=", ":");
						try
						{
							enumListName = tempName.Split(':')[0];
							currentValue = int.Parse(tempName.Split(':')[1]);
						}
						catch { }
					}

					if (!string.IsNullOrEmpty(enumListName))
						enumList += "\r\n\t" + ParameterNameGenerator.GetName(enumListName) + " := " + currentValue.ToString() + ",";
					currentValue++;
				}
				enumList = enumList.TrimEnd(',');

				string parameterName = ParameterNameGenerator.GetName(softParameterEnum.Name);

				try
				{
					ISVNode2 objectSVNode = sView.GetNode(softParameterEnum.EnumGuid) as ISVNode2;
					if (objectSVNode != null)
					{
						sView.Remove(objectSVNode);
					}
					else
					{
						// The name fallback covers an object that carries the same name but a
						// different GUID. Because of short-circuiting, the parent is searched only
						// when the types folder has no match.
						if (ElreviaObjectHelper.NodeNamePresent(parameterName, typesFolder, out objectSVNode) || 
							ElreviaObjectHelper.NodeNamePresent(parameterName, ((ISVNode)typesFolder).Parent as ISVNode2, out objectSVNode))
							{
								sView.Remove(objectSVNode);
							}
					}
				}
				catch { }

				try
				{
					if (!ElreviaObjectHelper.NodeNamePresent(parameterName, typesFolder) &&
						!ElreviaObjectHelper.NodeNamePresent(parameterName, ((ISVNode)typesFolder).Parent as ISVNode2)
					   )
					{
						IDUTObject dut = ComponentManager.Singleton.CreateInstance<IDUTObject>(ElreviaObjectHelper.GUID_DUTOBJECT);
						(dut.Interface as ITextVarDeclObject).TextDocument.Text = "{attribute 'qualified_only'}\r\nTYPE " + parameterName + " :\r\n(" + enumList + "\r\n);\r\nEND_TYPE\r\n";
						((ISVNode)typesFolder).AddObject(softParameterEnum.EnumGuid, dut, parameterName, -1);
					}
				}
				catch { }
			}
		}
		#endregion

		/// <summary>
		/// Returns null without a MetaObject; both callers check MetaObject first. The path runs
		/// from the application to the drive customization folder to the types folder.
		/// </summary>
		private ISVNode2 GetTypesFolderNode(IDriveCustomization driveCustomization)
		{
			if (((IObject)driveCustomization).MetaObject != null)
			{
				//Find our folder
				int lHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
				Guid appId = ((IOnlineApplicationObject)ElreviaObjectHelper.GetParentApplicationObject(((IObject)driveCustomization).MetaObject)).ApplicationGuid;
				
				//Drive customization folder
				ISVNode2 driveCustomizationFolder = ElreviaObjectHelper.CreateChildFolder(appId, DriveCustomizationFactory.DRIVECUSTOMIZATION_FOLDERNAME, lHandle);
				
				//Drive customization types folder
				return ElreviaObjectHelper.CreateChildFolder(((ISVNode)driveCustomizationFolder).ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATIONTYPES_FOLDERNAME, lHandle);

			}
			else return null;
		}
	}
}
