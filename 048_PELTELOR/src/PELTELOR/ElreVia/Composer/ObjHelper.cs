/*
 * Creates project objects (POUs, methods, properties, tasks, DUTs, folders, task configurations
 * and applications) and inserts them into the object manager or into a structured view. Each
 * object is first built by class id through the component manager, then added under a parent or
 * folder. When it is not editable, it then gets an AutoGenProperty. Changes to a task's POU list
 * are packaged as undoable actions. For generators, a program is created under a unique name and
 * recorded for cleanup. Then it is added to a task by running the action and registering it with
 * the undo manager, in that order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.POUObject;
using System.Globalization;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Helper class for creating and manipulation objects in the project's object manager.
	/// </summary>
	static class ObjHelper 
	{
		/// <summary>
		/// The project's generator data object (created when the project has none), as
		/// GenerateCommand finds it.
		/// </summary>
		public static IGeneratorData GetGeneratorData(this int nProj)
		{
			return GenerateCommand.GetGeneratorData(nProj);
		}

		#region Consts

		public static readonly Guid GUID_STIMPL_OBJ = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
		public static readonly Guid GUID_TASK_CONFIG_OBJ = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
		public static readonly Guid GUID_APPL_OBJ = new Guid("{639B491F-5557-464c-AF91-1471BAC9F549}");
		public static readonly Guid GUID_TASK_OBJ = new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");
		public static readonly Guid GUID_POU_OBJ = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
		public static readonly Guid GUID_DUT_OBJ = new Guid("{2DB5746D-D284-4425-9F7F-2663A34B0EBC}");
		public static readonly Guid GUID_METHOD_OBJ = new Guid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}");
		public static readonly Guid GUID_PROPERTY_OBJ = new Guid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}"); 
		public static readonly Guid GUID_PROPERTY_ACCESSOR_OBJ = new Guid("{792f2eb6-721e-4e64-ba20-bc98351056db}"); 
		public static readonly Guid GUID_UNDO_MANAGER = new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}");
		public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		public static readonly Guid GUID_FOLDER = new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}");

		#endregion

		/// <summary>
		/// The instance is built by class id through the component manager and cast to
		/// IUndoManager4.
		/// </summary>
		public static IUndoManager4 CreateUndoManager()
		{
			return CreateInstance<IUndoManager4>(GUID_UNDO_MANAGER);
		}

		/// <summary>
		/// The declaration is written through the ITextVarDeclObject cast in SetVarDecl. A
		/// non-editable POU gets GVLH.GEN_CODE_COMMENT prepended to its implementation text. An
		/// empty gdApp places it in the POU view.
		/// </summary>
		public static Guid CreatePOU(int nProj, Guid gdApp, Guid gdFolder, 
			string stName, string stDeclaration, string stImplCode, bool bEditable)
		{
			IPOUObject pou = CreateInstance<IPOUObject>(GUID_POU_OBJ);
			SetVarDecl(pou.Interface, stDeclaration);
			ISTImplementationObject impl = CreateSTImpl();
			pou.Implementation = impl;
			impl.TextDocument.Text = (bEditable ? string.Empty : GVLH.GEN_CODE_COMMENT) + stImplCode;
			return ObjHelper.AddObjToFolder(nProj, stName, gdFolder, pou, gdApp == Guid.Empty, bEditable);
		}

		/// <summary>
		/// The method becomes a child of gdFB through the object manager. Unlike CreatePOU, its
		/// body gets no generated-code prefix, even when bEditable is false.
		/// </summary>
		public static Guid CreatePOUMethod(int nProj, Guid gdFB, 
			string stName, string stDecl, string stImpl, bool bEditable)
		{
			IPOUMethodObject method = CreateInstance<IPOUMethodObject>(GUID_METHOD_OBJ);
			SetVarDecl(method.Interface, stDecl);
			ISTImplementationObject impl = CreateSTImpl();
			method.Implementation = impl;
			impl.TextDocument.Text = stImpl;
			return ObjHelper.AddObj(nProj, stName, gdFB, method, bEditable);
		}

		/// <summary>
		/// The declaration is built from the name and type, e.g. "Speed" and "INT" give "PROPERTY
		/// Speed : INT\n". The accessors named "Get" and "Set" are children of the new property and
		/// share its bEditable flag.
		/// </summary>
		public static Guid CreatePOUProperty(int nProj, Guid gdFB,
			string stName, string stType, bool bAddGetter, bool bAddSetter, bool bEditable)
		{
			IPropertyObject prop = CreateInstance<IPropertyObject>(GUID_PROPERTY_OBJ);
			SetVarDecl(prop.Interface, string.Format("PROPERTY {0} : {1}\n", stName, stType));
			Guid gdProp = ObjHelper.AddObj(nProj, stName, gdFB, prop, bEditable);
			if (bAddGetter)
				ObjHelper.AddObj(nProj, "Get", gdProp, CreatePropertyAccessor(true), bEditable);
			if (bAddSetter)
				ObjHelper.AddObj(nProj, "Set", gdProp, CreatePropertyAccessor(false), bEditable);
			return gdProp;
		}

		/// <summary>
		/// Builds an accessor whose ST implementation starts out empty.
		/// </summary>
		private static IPropertyAccessorObject CreatePropertyAccessor(bool bIsGet)
		{
			IPropertyAccessorObject acc = 
				CreateInstance<IPropertyAccessorObject>(GUID_PROPERTY_ACCESSOR_OBJ);
			acc.IsGetAccessor = bIsGet;
			ISTImplementationObject impl = CreateSTImpl();
			acc.Implementation = impl;
			impl.TextDocument.Text = "";
			return acc;
		}

		private static ISTImplementationObject CreateSTImpl()
		{
			return CreateInstance<ISTImplementationObject>(GUID_STIMPL_OBJ);
		}

		/// <summary>
		/// The cast throws InvalidCastException when the declaration object is not text based.
		/// </summary>
		private static void SetVarDecl(IVarDeclObject vdo, string stDecl)
		{
			ITextVarDeclObject tvdo = (ITextVarDeclObject)vdo;
			tvdo.TextDocument.Text = stDecl;
		}

		/// <summary>
		/// The task is added under the application's task configuration and throws if none exists.
		/// It is always cyclic and non-editable. For example, priority 5 gives "5" and 20 ms gives
		/// "t#20ms" with unit "ms".
		/// </summary>
		public static Guid CreateTask(int nProj, Guid gdApp, string stName, byte byPrio, TimeSpan tsInterval)
		{
			Guid gdTaskConfig = FindTaskConfig(nProj, gdApp);
			if (gdTaskConfig == Guid.Empty)
				throw new Exception("Task config not found");
			ITaskObject tsk = CreateInstance<ITaskObject>(GUID_TASK_OBJ);
			tsk.KindOf = KindOfTask.Cyclic;
			tsk.Priority = byPrio.ToString();
			tsk.Interval = TimespanToMsLiteral(tsInterval);
			tsk.IntervalUnit = "ms";
			return AddObj(nProj, stName, gdTaskConfig, tsk, false);
		}

		/// <summary>
		/// Uses invariant formatting, so 1.5 s always yields "t#1500ms".
		/// </summary>
		public static string TimespanToMsLiteral(TimeSpan ts)
		{
			return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
				"t#{0}ms", TimespanToMillis(ts));
		}

		/// <summary>
		/// A tick is 100 ns, so 10000 ticks make 1 ms and the added 5000 rounds half up for
		/// non-negative spans. For example, 15000 ticks give 20000 / 10000 = 2, and 14999 ticks
		/// give 1.
		/// </summary>
		public static long TimespanToMillis(TimeSpan ts)
		{
			// round to nearest ms
			return (ts.Ticks + 5000) / 10000;
		}

		/// <summary>
		/// Searches the children of the application stub for the first one holding an
		/// ITaskConfigObject. It returns Guid.Empty when the search yields null.
		/// </summary>
		public static Guid FindTaskConfig(int nProj, Guid gdApp)
		{
			IMetaObjectStub tsk = Fun.Find(
				delegate(IMetaObjectStub mos) { return OH.HasObjType<ITaskConfigObject>(mos); },
				OH.EnumChildren(OH.GetStub(nProj, gdApp)));
			return tsk != null ? tsk.ObjectGuid : Guid.Empty;
		}

		/// <summary>
		/// DUTs are always added as editable, so they never get an AutoGenProperty.
		/// </summary>
		public static Guid CreateDUT(int nProj, Guid gdApp, Guid gdFolder, 
			string stName, string stDeclaration)
		{
			DUTObject.IDUTObject dut = CreateInstance<DUTObject.IDUTObject>(GUID_DUT_OBJ);
			ITextVarDeclObject tvdo = (ITextVarDeclObject)dut.Interface;
			tvdo.TextDocument.Text = stDeclaration;
			return ObjHelper.AddObjToFolder(nProj, stName, gdFolder, dut, gdApp == Guid.Empty, true);
		}

		/// <summary>
		/// The configuration is always named "Task Configuration" and is added as editable directly
		/// under the application.
		/// </summary>
		public static Guid CreateTaskConfig(int nProj, Guid gdApp)
		{
			return Cr<ITaskConfigObject>.eate(nProj, gdApp, "Task Configuration", GUID_TASK_CONFIG_OBJ, true);
		}

		public static Guid CreateAppl(int nProj, Guid gdPlcLogic, string stName)
		{
			return Cr<IApplicationObject>.eate(nProj, gdPlcLogic, stName, GUID_APPL_OBJ, true);
		}

		/// <summary>
		/// The cast throws when the created component does not implement T.
		/// </summary>
		public static T CreateInstance<T>(Guid gd)
		{
			return (T)ComponentManager.Singleton.CreateInstance(gd);
		}

		/// <summary>
		/// A new Guid is generated for every call and the object is added at position -1. The
		/// AutoGenProperty is attached afterwards, to the Guid that AddObject returned.
		/// </summary>
		public static Guid AddObj(int nProj, string stName, Guid gdParent, IObject o, bool bEditable)
		{
			IObjectManager om = SystemInstances.ObjectMgr;
			Guid gdRes = om.AddObject(
				nProj,
				gdParent,
				Guid.NewGuid(),
				o,
				stName, -1);
			AddAutoGenProperty(nProj, gdRes, bEditable);
			return gdRes;
		}

		/// <summary>
		/// The Guid is generated here, because the folder node's AddObject returns nothing. That
		/// same Guid is used for the auto-gen property and returned to the caller.
		/// </summary>
		private static Guid AddObjToFolder(IStructuredView sv, string stName, Guid gdFolder, 
			IObject o, bool bEditable)
		{
			ISVNode nFolder = sv.GetNode(gdFolder);
			Guid gd = Guid.NewGuid();
			nFolder.AddObject(gd, o, stName, -1);
			AddAutoGenProperty(sv.ProjectHandle, gd, bEditable);
			return gd;
		}

		private static void AddAutoGenProperty(int nProj, Guid gdObj, bool bEditable)
		{
			if (!bEditable)
				AddProperty(nProj, gdObj, new AutoGenProperty());
		}

		/// <summary>
		/// The object is fetched for modification, and the using block makes sure the CommitWrapper
		/// is disposed even if AddProperty throws.
		/// </summary>
		public static void AddProperty(int nProj, Guid gdObj, IObjectProperty p)
		{
			IObjectManager om = SystemInstances.ObjectMgr;
			IMetaObject o = om.GetObjectToModify(nProj, gdObj);
			using (new CommitWrapper(o))
				o.AddProperty(p);
		}

		public static Guid AddObjToFolder(int nProj, string stName, Guid gdFolder, IObject o, 
			bool bInPOUPool, bool bEditable)
		{
			IStructuredView sv = GetSV(nProj, bInPOUPool);
			return AddObjToFolder(sv, stName, gdFolder, o, bEditable);
		}

		public static IStructuredView GetSV(int nProj, bool bPOU)
		{
			return OH.OM.GetStructuredView(nProj, GetSVGuid(bPOU));
		}

		private static Guid GetSVGuid(bool bPOU)
		{
			return bPOU ? GUID_SVPOUS : GUID_SVDEVICES;
		}

		/// <summary>
		/// An empty parent puts the folder at the root of the POU view. Any other parent is looked
		/// up as a node in the device view.
		/// </summary>
		public static Guid CreateFolder(int nProj, string stName, Guid gdParent, bool bEditable)
		{
			IStructuredView sv = GetSV(nProj, gdParent == Guid.Empty);
			IFolderObject fld = CreateInstance<IFolderObject>(GUID_FOLDER);
			Guid gd = Guid.NewGuid();
			if (gdParent == Guid.Empty)
				sv.AddObject(gd, fld, stName);
			else
			{
				ISVNode n = sv.GetNode(gdParent);
				n.AddObject(gd, fld, stName, -1);
			}
			AddAutoGenProperty(nProj, gd, bEditable);
			return gd;
		}

		#region POUs in Task

		/// <summary>
		/// Each Redo creates a new POU entry and returns it as the action's state. Undo then
		/// removes exactly that instance rather than searching by name.
		/// </summary>
		public static IUndoableAction AddPOUToTaskAction(int nProj, Guid gdTask, string stPOUName)
		{
			return new GenericStateObjAction<ITaskObject, IPouObject>(
				nProj,
				gdTask,
				delegate(ITaskObject to)
				{
					IPouObject pou = to.CreatePOU(stPOUName);
					to.POUs.Add(pou);
					return pou;
				},
				delegate(ITaskObject to, IPouObject pou)
				{
					to.POUs.Remove(pou);
				},
				string.Format(Strings.Gen_H_Act_AddPOUToTask_1, stPOUName));
		}

		/// <summary>
		/// Same as AddPOUToTaskAction, but the entry is inserted at nIndex. The generator passes 0
		/// to place it first.
		/// </summary>
		public static IUndoableAction InsertPOUInTaskAction(int nProj, Guid gdTask, int nIndex, 
			string stPOUName)
		{
			return new GenericStateObjAction<ITaskObject, IPouObject>(
				nProj,
				gdTask,
				delegate(ITaskObject to)
				{
					IPouObject pou = to.CreatePOU(stPOUName);
					to.POUs.Insert(nIndex, pou);
					return pou;
				},
				delegate(ITaskObject to, IPouObject pou)
				{
					to.POUs.Remove(pou);
				},
				string.Format(Strings.Gen_H_Act_InsPOUInTask_1, stPOUName));
		}

		public static ICleanupAction AddPOUToTaskCleanup(int nProj, Guid gdTask, string stPOUName)
		{
			return new CleaunupAddPOUToTask(nProj, gdTask, stPOUName);
		}

		#endregion

		#region Helpers for generating "generator" scenario

		/// <summary>
		/// The POU name is made unique first. The POU is created as non-editable and its cleanup is
		/// recorded. Then the task entry is added at the end (bAppend) or at index 0, through
		/// DoAndRecord.
		/// </summary>
		public static void CreatePrgAndAddToTask(List<ICleanupAction> cleanupActions, 
			IGeneratorArgs args, Guid gdApp, Guid gdFolder, Guid gdTask, 
			string stPOUNameBase, string stVarDecl, string stImpl, bool bAppend)
		{
			int nProj = args.ProjectHandle;
			string stPOUName = ObjHelper.GetUniquePOUName(nProj, gdApp, stPOUNameBase);
			Guid gdPOU = ObjHelper.CreatePOU(
				nProj,
				gdApp,
				gdFolder,
				stPOUName,
				GVLH.GEN_CODE_COMMENT + "PROGRAM " + stPOUName + "\n" + stVarDecl, 
					// ELREVIA format prog declaration is "PROGRAM name", no terminating semicolon.
				stImpl, 
				false);
			// The POU's cleanup is registered before the task change, so it is in the list even if
			// the task action later throws.
			cleanupActions.Add(new CleanupAddObject(nProj, gdPOU));
			IUndoableAction a = bAppend ? AddPOUToTaskAction(nProj, gdTask, stPOUName) :
				ObjHelper.InsertPOUInTaskAction(nProj, gdTask, 0, stPOUName);
			DoAndRecord(
				args.UndoManager,
				a,
				cleanupActions,
				ObjHelper.AddPOUToTaskCleanup(nProj, gdTask, stPOUName));
		}

		/// <summary>
		/// The cleanup is added before Redo, so it is recorded even when Redo throws. The action
		/// reaches the undo manager only after Redo has succeeded.
		/// </summary>
		public static void DoAndRecord(IUndoManager um, IUndoableAction a, 
			IList<ICleanupAction> cleanupActions, ICleanupAction ca)
		{
			if (ca != null)
				cleanupActions.Add(ca);
			a.Redo();
			um.AddAction(a);
		}

		/// <summary>
		/// The object manager makes the name unique under gdApp for the class id below. Its second,
		/// out result is discarded.
		/// </summary>
		public static string GetUniquePOUName(int nProj, Guid gdApp, string stBaseName)
		{
			Guid gdPOUClsId = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
			IObjectManager om = SystemInstances.ObjectMgr;
			Guid gdPOUObjClsIdNotUsed;
			string stPrgNameUnique = om.GetUniqueName(nProj, gdApp, gdPOUClsId, stBaseName, out gdPOUObjClsIdNotUsed);
			return stPrgNameUnique;
		}

		/// <summary>
		/// Throws if there is no task configuration. Otherwise it appends "_1", "_2" and so on
		/// until the name is free: with "Task" and "Task_1" taken, base "Task" yields "Task_2".
		/// </summary>
		public static string GetUniqueTaskName(int nProj, Guid gdApp, string stBaseName)
		{
			Guid gdTaskConfig = FindTaskConfig(nProj, gdApp);
			if (gdTaskConfig == Guid.Empty)
				throw new Exception("Task config not found");
			IDictionary<string, bool> existingNames = SetFromEnum(Fun.Map(
				OH.GetObjName, "", OH.EnumChildrenTS<ITaskObject>(nProj, gdTaskConfig)));
			string stTaskName = stBaseName;
			int la = 1;
			while (existingNames.ContainsKey(stTaskName))
			{
				stTaskName = stBaseName + "_" + la.ToString(NumberFormatInfo.InvariantInfo);
				la++;
			}
			return stTaskName;
		}

		/// <summary>
		/// Builds a dictionary that serves as a set, so duplicate names collapse into a single key.
		/// </summary>
		static IDictionary<T, bool> SetFromEnum<T>(IEnumerable<T> ts)
		{
			IDictionary<T, bool> dRes = new Dictionary<T, bool>();
			foreach (T t in ts)
				dRes[t] = true;
			return dRes;
		}

		#endregion

		/// <summary>
		/// Cr&lt;T&gt;.eate builds a T from gdObjType and adds it under gdParent through AddObj,
		/// returning the new object's Guid.
		/// </summary>
		private class Cr<T> where T : IObject
		{
			public static Guid eate(int nProj, Guid gdParent, string stName, Guid gdObjType, bool bEditable)
			{
				return ObjHelper.AddObj(nProj, stName, gdParent, CreateInstance<T>(gdObjType), bEditable);
			}
		}
	}
}
