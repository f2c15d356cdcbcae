using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CodeBase
{
	/// <summary>
	/// Методы для работы с идентификаторами устройств (<see cref="IDeviceIdentification"/>)
	/// </summary>
	public static class DeviceHelper
	{
		#region DeviceIdentification

		/// <summary>
		/// Получить идентификатор устройства
		/// </summary>
		/// <param name="stub">Заглушка объекта устройства</param>
		/// <returns>Идентификатор устройства, или NULL, если объект не является устройством или его заглушкой</returns>
		public static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub stub)
		{
			if (stub == null)
				return null;

			// Only the first device property is used. Stubs without one return null.
			return stub.Properties.OfType<IDeviceProperty>()?.FirstOrDefault()?.DeviceIdentification;
		}

		/// <summary>
		/// Получить идентификатор производителя устройства
		/// </summary>
		/// <param name="deviceStub">Заглушка объекта, который является устройством</param>
		/// <returns>Идентификатор производителя устройства, или NULL, если объект не является устройством или его заглушкой, или идентификатор производителя не определен</returns>
		public static string GetDeviceVendorId(IMetaObjectStub deviceStub)
		{
			return GetDeviceVendorId(GetDeviceIdentification(deviceStub));
		}

		/// <summary>
		/// Получить идентификатор производителя устройства
		/// </summary>
		/// <param name="deviceIdentification">Instance of <see cref="IDeviceIdentification"/>, representing device identification</param>
		/// <returns>Идентификатор производителя устройства, или NULL, если объект не является устройством или его заглушкой, или идентификатор производителя не определен</returns>
		public static string GetDeviceVendorId(IDeviceIdentification deviceIdentification)
		{
			if (deviceIdentification == null)
				return null;

			// The vendor id is the text before the first space in Id; for Id "A B" it returns "A".
			// An Id without spaces is returned whole, and an empty Id gives an empty string rather
			// than null.
			return deviceIdentification.Id.Split(' ').FirstOrDefault();
		}

		/// <summary>
		/// Получить устройство, являющееся корневым элементом проекта (PLC)
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта</param>
		/// <param name="isToModify">Флаг-указатель, указывающий, в каком состоянии будет объект на выходе</param>
		/// <returns>Instance of <see cref="IDeviceObject"/>, representing root device</returns>
		public static IDeviceObject GetPlcDevice(int projectHandle, bool isToModify = false)
		{
			var deviceStub = GetPlcDeviceStub(projectHandle);
			return deviceStub?.ToObject<IDeviceObject>(isToModify);
		}
		/// <summary>
		/// Получить заглушку устройства, являющегося корневым элементом проекта (PLC)
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта</param>
		/// <returns>Instance of <see cref="IMetaObjectStub"/>, representing root device's stub</returns>
		public static IMetaObjectStub GetPlcDeviceStub(int projectHandle)
		{
			// The first stub returned by this query is treated as the root device. The result is
			// null when the query returns nothing.
			var plcDevices = AP.ObjectMgr.GetAllDevicesAsStub(projectHandle, 4096);
			return plcDevices.FirstOrDefault();
		}

		/// <summary>
		/// Получить идентификатор устройства, являющегося корневым элементом проекта (PLC), без инстанцирования
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта</param>
		/// <returns>Instance of <see cref="IDeviceIdentification"/>, representing root device</returns>
		public static IDeviceIdentification GetPlcDeviceIdentification(int projectHandle)
		{
			// Reads the identification from the stub's property, so the device object itself is
			// not loaded.
			var plcDevice = SystemInstances.ObjectMgr.GetAllDevicesAsStub(projectHandle, 4096).FirstOrDefault();
			if (plcDevice == null)
				return null;
			var deviceProperty = plcDevice.GetProperty<IDeviceProperty>();
			return deviceProperty?.DeviceIdentification;
		}

		/// <summary>
		/// Определяет, принадлежит ли данному проекту устройство, являющееся корневым элементом проекта (PLC)
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта</param>
		/// <returns>TRUE, если корневое устройство проекта существует, в противном случае FALSE</returns>
		public static bool HasPlcDevice(int projectHandle)
		{
			return GetPlcDeviceStub(projectHandle) != null;
		}

		/// <summary>
		/// Определяет, является ли объект управления устройством, представленным <paramref name="deviceMgrInfo"/>, данными
		/// <paramref name="expectedDeviceId"/> и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="deviceMgrInfo">Экземпляр <see cref="IDeviceManagerInfo"/>, представляющий устройство.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если объект управления устройства и ожидаемый устройство/модуль совпадают, в противном случае FALSE.</returns>
		public static bool IsMatch(IDeviceManagerInfo deviceMgrInfo, string expectedDeviceId, string expectedModuleId = "")
		{
			// The short-circuit ensures the cast runs only for entries flagged as devices. Such an
			// entry's Object must implement IDeviceObject, or the cast throws. deviceMgrInfo must
			// not be null.
			return deviceMgrInfo.IsDevice && IsMatch((IDeviceObject)deviceMgrInfo.Object, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Определяет, является ли устройство, определенное <paramref name="objectGuid"/>, <paramref name="expectedDeviceId"/>
		/// и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта.</param>
		/// <param name="objectGuid">GUID объекта устройства/модуля, который надо проверить.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если объект управления устройства и ожидаемый устройство/модуль совпадают, в противном случае FALSE.</returns>
		public static bool IsMatch(int projectHandle, Guid objectGuid, string expectedDeviceId, string expectedModuleId = "")
		{
			// Unknown GUIDs return false before any stub is requested.
			if (!AP.ObjectMgr.ExistsObject(projectHandle, objectGuid))
				return false;
			return IsMatch(AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid), expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Определяет, является ли устройство, представленное заглушкой объекта <paramref name="stub"/>, данными
		/// <paramref name="expectedDeviceId"/> и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="stub">Заглушка объекта.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если устройство, представленное заглушкой объекта, и ожидаемый устройство/модуль совпадают, в противном случае FALSE.</returns>
		public static bool IsMatch(IMetaObjectStub stub, string expectedDeviceId, string expectedModuleId = "")
		{
			if (stub == null)
				return false;

			return IsMatch(GetDeviceIdentification(stub), expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Определяет, является ли устройство, представленное заглушкой объекта <paramref name="stub"/>, данными
		/// <paramref name="expectedDeviceType"/>.
		/// </summary>
		/// <param name="stub">Заглушка объекта.</param>
		/// <param name="expectedDeviceType">Ожидаемый тип устройства.</param>
		/// <returns>TRUE, если тип устройства, представленного заглушкой объекта, и ожидаемый тип совпадают, в противном случае FALSE.</returns>
		public static bool IsMatch(IMetaObjectStub stub, int expectedDeviceType)
		{
			if (stub == null)
				return false;

			// If the stub has no device identification, the lifted comparison of null with an int
			// is false.
			return GetDeviceIdentification(stub)?.Type == expectedDeviceType;
		}

		/// <summary>
		/// Определяет, является ли устройство, представленное <paramref name="metaObject"/>, данными
		/// <paramref name="expectedDeviceId"/> и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="metaObject">Instance of <see cref="IMetaObject"/>, representing a meta object.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если <paramref name="metaObject"/> - объект устройства и данные устройства/модуля этого объекта совпадают с ожидаемыми; в противном случае FALSE.</returns>
		public static bool IsMatch(IMetaObject metaObject, string expectedDeviceId, string expectedModuleId = "")
		{
			if (metaObject == null)
				return false;

			return IsMatch(metaObject.Object as IDeviceObject, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Определяет, является ли устройство, представленное <paramref name="deviceObject"/>, данными
		/// <paramref name="expectedDeviceId"/> и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="deviceObject">Instance of <see cref="IDeviceObject"/>, representing a device object.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если данные устройства/модуля <paramref name="deviceObject"/> совпадают с ожидаемыми; в противном случае FALSE.</returns>
		public static bool IsMatch(IDeviceObject deviceObject, string expectedDeviceId, string expectedModuleId = "")
		{
			if (deviceObject == null)
				return false;

			return IsMatch(deviceObject.DeviceIdentification, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Определяет, соответствует ли устройство, представленное <paramref name="deviceIdentification"/>, суррогатно, данным
		/// <paramref name="expectedDeviceId"/> и опционально <paramref name="expectedModuleId"/>.
		/// </summary>
		/// <param name="deviceIdentification">Instance of <see cref="IDeviceIdentification"/> or <see cref="IModuleIdentification"/>, representing a device/module identification.</param>
		/// <param name="expectedDeviceId">Идентификатор ожидаемого устройства.</param>
		/// <param name="expectedModuleId">Идентификатор ожидаемого модуля.</param>
		/// <returns>TRUE, если <paramref name="deviceIdentification"/> surrogate matches ожидаемые параметры устройства/модуля.; в противном случае FALSE.</returns>
		public static bool IsMatch(IDeviceIdentification deviceIdentification, string expectedDeviceId, string expectedModuleId = "")
		{
			if (deviceIdentification == null)
				return false;

			// Пример оболочки идентификатора устройства: «#x2500#x3002|34|1045|4ac4d500-77c6-11e5-b201-001dc9e3e5dd »
			// , который может содержать неопределенный идентификатор производителя в случае заглушек встроенных устройств
			// (например, «#x0000#x0000|002B|06DA|»).
			// Пример оболочек идентификаторов модуля: «#x2500#x3002|34|1045|4ac4bf8c-77c6-11e5-b201-001dc9e3e5dd|8-port IO-Link Master»
			// and «#x9999#x0130|17|1039|RTU|Modbus RTU»
			if (deviceIdentification.Id == expectedDeviceId)
			{
				var moduleIdentification = deviceIdentification as IModuleIdentification;
				var isActualModule = moduleIdentification != null;
				var isRequiredModule = !string.IsNullOrEmpty(expectedModuleId);
				// Rules: the Id must be exactly equal. A module identification matches only when a
				// module id is expected and the ModuleIds are equal. A plain device matches only
				// when no module id is expected. Any mismatch in kind returns false. Null and
				// empty expectedModuleId both mean "no module required".
				if (isActualModule && isRequiredModule)
					return moduleIdentification.ModuleId == expectedModuleId;
				if (!isActualModule && !isRequiredModule)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Get the actual version number of the device.
		/// </summary>
		/// <param name="version">Full version of the device.</param>
		/// <returns>The version number of the device.</returns>
		/// <remarks>If the device version is implementation version, full version contains the actual device version.</remarks>
		public static string GetDeviceVersionNumber(string version)
		{
			// Returns an empty string when the pattern does not match, because a failed group's
			// Value is empty. A null version makes Regex.Match throw.
			return DevIdentificationVersionRegex.Match(version).Groups["version"].Value;
		}

		public static readonly Regex DevIdentificationVersionRegex = new Regex(@"(Revision=|ALT_0EDD\.GSD\s*-\s*)(?<version>(\d+\.){0,3}\d+)", RegexOptions.Compiled);

		#endregion

		#region Device Factory

		private static IObjectFactory _factory = null;
		public static IObjectFactory Factory
		{
			get
			{
				if (_factory == null)
				{
					// Created on first access and reused for every later call.
					_factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(Guids.ObjectGuids.DeviceObjectFactoryGuid);
				}

				return _factory;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It's better this way")]
		public static IEnumerable<IDeviceDescription> GetAllDevices()
		{
			if (_devicesCache == null)
			{
				// Подписка на событие, если еще нет кэша. Если есть — значит подпись была, а кэш для него инвалидируется другим способом.
				var devicesRepo = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>() as IDeviceRepository3;
				// The repository must implement IDeviceRepository3. The "as" cast gives null
				// otherwise, and the subscription on this line would then throw.
				devicesRepo.DescriptionInstalled += (s, e) => ClearCache();
				devicesRepo.DescriptionUninstalled += (s, e) => ClearCache();
				devicesRepo.DescriptionUpdated += (s, e) => ClearCache();

				// Получить все и кажд. контекстифицировать
				_devicesCache = devicesRepo.GetAllDevices()
					.Cast<IDeviceDescription>()
					.SelectMany(devDesc => devicesRepo.GetAllDevices(devDesc.DeviceIdentification).Cast<IDeviceDescription>(), (devDesc, devDescContexted) => devDescContexted)
					.Distinct().ToArray();
			}

			return _devicesCache;
		}
		/// <summary>
		/// A null value means "not built yet". ClearCache sets it back to null when the repository
		/// installs, uninstalls or updates a description, so the next GetAllDevices call rebuilds
		/// it.
		/// </summary>
		private static IDeviceDescription[] _devicesCache;

		/// <summary>
		/// Создает массив аргументов для создания экземпляра объекта устройства.
		/// </summary>
		/// <param name="deviceId">Идентификатор типа устройства, для которого создается экземпляр.</param>
		/// <param name="moduleId">Опционально. Идентификатор типа модуля, для которого создается экземпляр.</param>
		/// <returns>Массив аргументов для метода создания объекта <see cref="IDeviceObject"/>.</returns>
		public static string[] CreateBatchArguments(string deviceId, string moduleId = null)
		{
			// The requested device must exist in the repository. A null description fails on the
			// next line.
			var devDesc = GetNewestDeviceDescription(deviceId, moduleId);
			var devIdentification = devDesc.DeviceIdentification;
			var moduleIdentification = devIdentification as IModuleIdentification;
			if (moduleIdentification != null)
				return new[] { moduleIdentification.Type.ToString(CultureInfo.InvariantCulture), moduleIdentification.Id, moduleIdentification.Version, moduleIdentification.ModuleId };

			return new[] { devIdentification.Type.ToString(CultureInfo.InvariantCulture), devIdentification.Id, devIdentification.Version };
		}

		/// <summary>
		/// Создает экземпляр объекта устройства.
		/// </summary>
		/// <param name="deviceId">Идентификатор типа устройства, для которого создается экземпляр.</param>
		/// <param name="moduleId">Опционально. Идентификатор типа модуля, для которого создается экземпляр.</param>
		/// <returns>Созданный <see cref="IDeviceObject"/>.</returns>
		public static IDeviceObject CreateDeviceObject(string deviceId, string moduleId = null)
		{
			var batchArguments = CreateBatchArguments(deviceId, moduleId);
			return (IDeviceObject)Factory.Create(batchArguments);
		}

		/// <summary>
		/// Создает объект устройства и добавляет его в проект, с опциональным переименованием.
		/// </summary>
		/// <param name="projectHandle">Дескриптор проекта, в который добавляется устройство.</param>
		/// <param name="parentObjectId">ID объекта-родителя, в который добавляется устройство.</param>
		/// <param name="deviceName">Опционально. Имя добавляемого устройства, в противном случае - имя по умолчанию.</param>
		/// <param name="deviceId">Идентификатор типа устройства, для которого создается экземпляр.</param>
		/// <param name="moduleId">Опционально. Идентификатор типа модуля, для которого создается экземпляр.</param>
		/// <returns>ID вновь созданного экземпляра устройства.</returns>
		public static Guid CreateAddDeviceToProject(int projectHandle, Guid parentObjectId, string deviceName, string deviceId, string moduleId = null)
		{
			var devObj = CreateDeviceObject(deviceId: deviceId, moduleId: moduleId);

			// A whitespace-only name counts as missing and is replaced by a generated unique name.
			if (string.IsNullOrWhiteSpace(deviceName))
				deviceName = GetObjectName(devObj.DeviceInfo, projectHandle);

			var newDeviceId = SystemInstances.ObjectMgr.AddObject(
				projectHandle, parentObjectId, Guid.NewGuid(),
				devObj, deviceName, -1);

			// The factory is notified only after the object is in the project, using the GUID
			// returned by AddObject.
			Factory.ObjectCreated(projectHandle, newDeviceId);
			return newDeviceId;
		}

		/// <summary>
		/// Получить описание устройства с самой новой версией.
		/// </summary>
		public static IDeviceDescription GetNewestDeviceDescription(Predicate<IDeviceIdentification> match)
		{
			// The predicate is applied to the cached contextual descriptions, so module
			// descriptions are candidates as well.
			return GetNewestDeviceDescription(GetAllDevices().Where(devDesc => match(devDesc.DeviceIdentification)));
		}

		/// <summary>
		/// Получить описание устройства с самой новой версией.
		/// </summary>
		/// <param name="type">Идентификатор типа устройства.</param>
		/// <param name="id">Идентификатор устройства.</param>
		/// <param name="moduleId">Опционально. Идентификатор модуля.</param>
		/// <returns>Описание устройства с самой новой версией, или <para>NULL</para> если описание не может найдено.</returns>
		public static IDeviceDescription GetNewestDeviceDescription(int type, string id, string moduleId = null)
		{
			var isRequiredModule = !string.IsNullOrEmpty(moduleId);
			var foundDeviceDecr = GetNewestDeviceDescription(GetDeviceDescriptions(type, id));

			// Retry to find newer description if required moduleId is specified
			if (isRequiredModule && foundDeviceDecr != null)
			{
				var found = GetDeviceDescriptions(foundDeviceDecr.DeviceIdentification, moduleId);
				foundDeviceDecr = GetNewestDeviceDescription(found);
			}

			return foundDeviceDecr;
		}

		/// <summary>
		/// Получить описание устройства с самой новой версией.
		/// </summary>
		/// <param name="id">Идентификатор устройства.</param>
		/// <param name="moduleId">Опционально. Идентификатор модуля.</param>
		/// <returns>Описание устройства с самой новой версией, или <para>NULL</para> если описание не может найдено.</returns>
		public static IDeviceDescription GetNewestDeviceDescription(string id, string moduleId = null)
		{
			var isRequiredModule = !string.IsNullOrEmpty(moduleId);
			var foundDeviceDecr = GetNewestDeviceDescription(GetDeviceDescriptions(id));

			// Retry to find newer description if required moduleId is specified
			if (isRequiredModule && foundDeviceDecr != null)
			{
				var found = GetDeviceDescriptions(foundDeviceDecr.DeviceIdentification, moduleId);
				foundDeviceDecr = GetNewestDeviceDescription(found);
			}

			return foundDeviceDecr;
		}

		/// <summary>
		/// Получить описание всех устройств по заданному типу и идентификатору.
		/// </summary>
		/// <param name="type">Требуемый тип устройства.</param>
		/// <param name="id">Требуемый идентификатор устройства.</param>
		/// <returns>Поиск до устройства по заданному типу и идентификатору.</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(int type, string id)
		{
			// Narrows the id-based query to one device type. The id comparison is exact and
			// case-sensitive.
			return from devState in GetDeviceDescriptions(id).Select(devDesc => new { devDesc, devId = devDesc.DeviceIdentification })
				   where devState.devId.Type == type
				   select devState.devDesc;
		}

		/// <summary>
		/// Получить описание всех устройств по заданному идентификатору.
		/// </summary>
		/// <param name="id">Требуемый идентификатор устройства.</param>
		/// <returns>Поиск до устройства по заданному типу и идентификатору.</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(string id)
		{
			// Reads the repository's top-level listing directly, not the cache from GetAllDevices.
			// Module descriptions that appear only inside a device context are not seen here.
			return from devState in ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>()
				   .GetAllDevices()
				   .Cast<IDeviceDescription>()
				   .Select(devDesc => new { devDesc, devId = devDesc.DeviceIdentification })
				   where devState.devId.Id == id
				   select devState.devDesc;
		}

		/// <summary>
		/// Получить описание всех устройств и модулей по заданному идентификатору устройства.
		/// </summary>
		/// <param name="contextDeviceId">Контекстный идентификатор правильного и действующего типа и идентификатора устройства.</param>
		/// <param name="moduleId">Опционально. Параметр модуля.</param>
		/// <returns>Поиск до устройства, соответствующего <paramref name="contextDeviceId"/>и, при необходимости, идентификатора модуля.</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(IDeviceIdentification contextDeviceId, string moduleId = null)
		{
			var repo = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
			var isRequiredModule = !string.IsNullOrEmpty(moduleId);
			// The repository is listed in the given device context, not at the top level. Only
			// entries with the same Type and Id pass. The result is lazy and re-queries the
			// repository on every enumeration.
			foreach (IDeviceDescription device in repo.GetAllDevices(contextDeviceId))
			{
				var actualDevice = device.DeviceIdentification;
				if (actualDevice.Type == contextDeviceId.Type && actualDevice.Id == contextDeviceId.Id)
				{
					var actualModule = device.DeviceIdentification as IModuleIdentification;
					// With a module id, only module descriptions with that ModuleId are returned.
					// Without one, only plain device descriptions are returned, so modules never
					// leak into a device-only query.
					if (isRequiredModule)
					{
						// Поиск модуля
						if (actualModule != null && actualModule.ModuleId == moduleId)
							yield return device;
					}
					else if (!isRequiredModule && actualModule == null)
						yield return device;
				}
			}
		}

		/// <summary>
		/// Получить описание самой новой версии устройства.
		/// </summary>
		/// <param name="devDescs">Устройство, описание которого требуется.</param>
		/// <returns>Описание устройства с самой новой версией, или <para>NULL</para> если описание не может быть определено.</returns>
		public static IDeviceDescription GetNewestDeviceDescription(IEnumerable<IDeviceDescription> devDescs)
		{
			// An empty sequence returns null. The whole sequence is always enumerated, so a lazy
			// source is evaluated once per call.
			IDeviceDescription newestdevDesc = null;
			Version newestVersion = null;
			var verionStr = string.Empty;
			foreach (var devDesc in devDescs)
			{
				// The version found by the prefix pattern is preferred, and the full Version
				// string is used only when no prefix matched. Either way the text must parse with
				// System.Version, which takes two to four numeric parts, or the constructor throws
				// FormatException.
				verionStr = GetDeviceVersionNumber(devDesc.DeviceIdentification.Version);
				if (string.IsNullOrEmpty(verionStr))
					verionStr = devDesc.DeviceIdentification.Version;
				if (newestdevDesc == null)
				{
					newestdevDesc = devDesc;
					newestVersion = new Version(verionStr);
				}
				else
				{
					var version = new Version(verionStr);
					// Versions are compared numerically per part, so "1.10" is newer than "1.9".
					// The comparison is strict, so when two versions are equal the description
					// enumerated first is kept.
					if (version > newestVersion)
					{
						newestdevDesc = devDesc;
						newestVersion = version;
					}
				}
			}
			return newestdevDesc;
		}

		/// <summary>
		/// Получить описание самой новой версии устройства по типу и идентификатору.
		/// </summary>
		/// <param name="type">Тип устройства</param>
		/// <param name="id">Идентификатор устройства</param>
		/// <returns>Описание устройства с самой новой версией, или NULL если описание не может быть определено.</returns>
		/// <remarks>В случае, если устройство представляет и модуль, функция возвратит неверный результат.
		/// Для получения описания модуля устройства, используйте <see cref="GetDeviceDescriptions(int, string)" />.</remarks>
		public static IDeviceDescription GetNewestDeviceDescription(int type, string id)
		{
			return GetNewestDeviceDescription(
				ComponentManager.Singleton.InstanceFactory.TryGetSystemInstance<IDeviceRepository>().GetAllDevices()
				.Cast<IDeviceDescription>()
				.Where(devDesc => devDesc.DeviceIdentification.Type == type
					&& devDesc.DeviceIdentification.Id == id));
		}

		#endregion

		#region Utilities

		/// <summary>
		/// don't call public - for internal use only
		/// </summary>
		private static void ClearCache()
		{
			// Clearing the cache makes the next GetAllDevices call query the repository again.
			_devicesCache = null;
		}

		/// <summary>
		/// Создает уникальный идентификатор для объекта с заданным базовым именем,
		/// основываясь на объекте в проекте
		/// </summary>
		/// <param name="projectHandle">Project handle</param>
		/// <param name="baseName">Базовое имя для объекта</param>
		/// <returns>Уникальный идентификатор</returns>
		private static string CreateUniqueIdentifier(int projectHandle, string baseName)
		{
			string identifier = baseName;

			int counter = 1;
			// The first candidate is the bare base name, and numbering starts only when that is
			// taken or not a valid identifier. The loop ends only when CheckUniqueIdentifier
			// accepts a candidate.
			while (!CheckUniqueIdentifier(projectHandle, identifier))
			{
				// Appends a two-digit counter, adding a separator only if the base does not
				// already end with "_". For example, "Dev" gives "Dev_01", "Dev_02" and so on,
				// while "Dev_" gives "Dev_01". From 100 the counter has three digits, e.g.
				// "Dev_100".
				identifier = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}"
					, baseName
					, (baseName.EndsWith("_", StringComparison.OrdinalIgnoreCase) ? string.Empty : "_")
					, counter.ToString(CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
				counter++;
			}

			return identifier;
		}

		/// <summary>
		/// Формирует имя объекта устройства
		/// </summary>
		/// <param name="deviceInfo"><see cref="IDeviceInfo"/> интерфейс определенного устройства</param>
		/// <param name="projectHandle">Project Handle</param>
		/// <returns>Имя объекта</returns>
		private static string GetObjectName(IDeviceInfo deviceInfo, int projectHandle)
		{
			return CreateUniqueIdentifier(projectHandle, CreateInstanceNameBase(deviceInfo as IDeviceInfo2));
		}

		private static bool CheckUniqueIdentifier(int projectHandle, string identifier)
		{
			return CheckUniqueIdentifier(projectHandle, identifier, Guid.Empty);
		}

		private static bool CheckUniqueIdentifier(int projectHandle, string identifier, Guid ownObjectGuid)
		{
			if (string.IsNullOrEmpty(identifier))
				return false;

			// Only an object of device type with the same name makes the name unavailable. Objects
			// of other types with that name do not block it. The object identified by
			// ownObjectGuid is skipped so that it can keep its own name.
			foreach (Guid typedMetaObjectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle, identifier))
			{
				if (typedMetaObjectGuid != ownObjectGuid)
				{
					var metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, typedMetaObjectGuid);
					if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
						return false;      // used local
				}
			}

			// valid IEC id?
			var scanner = SystemInstances.LanguageModelMgr.CreateScanner(identifier, false, false, false, false);
			scanner.GetNext(out IToken token);
			return token.Type.Equals(TokenType.IEC_Id);
		}

		/// <summary>
		/// Вычисляет базовое имя экземпляра устройства.
		/// </summary>
		/// <param name="info">IDeviceInfo2 для конкретного устройства.</param>
		/// <returns>Базовое имя экземпляра устройства.</returns>
		/// <remarks>Если есть <see cref="IDeviceInfo2.DefaultInstanceName"/>, используйте его в первувю очередь.
		/// В противном случае возвращает конвертированный <see cref="IDeviceInfo.Name"/>.</remarks>
		private static string CreateInstanceNameBase(IDeviceInfo2 info)
		{
			// DefaultInstanceName is used whenever it is not null. Name is used only as a
			// fallback.
			return info?.DefaultInstanceName != null
				? BuildIecIdentifier(info.DefaultInstanceName)
				: BuildIecIdentifier(info.Name);
		}

		private static string BuildIecIdentifier(string baseName)
		{
			// Первый символ IEC идентификатора не может быть цифрой.
			bool nextIsUnderscore = false;
			StringBuilder nameBuilder = new StringBuilder();
			// The base must not be empty, because the first character is read unconditionally. A
			// leading digit gets a "_" prefix, since an IEC identifier cannot start with a digit.
			if ("0123456789".IndexOf(baseName[0]) >= 0)
			{
				nameBuilder.Append('_');
				// This flag stops the loop from adding a second underscore right after the prefix
				// when the name starts with a digit followed by separators.
				nextIsUnderscore = true;
			}

			for (int i = 0; i < baseName.Length; i++)
			{
				var c = baseName[i];
				// Only ASCII letters and digits are kept. Every other run of characters, including
				// non-ASCII letters, collapses into a single "_". Example: "8-port IO-Link Master"
				// becomes "_8_port_IO_Link_Master".
				if ('0' <= c && c <= '9' || 'a' <= c && c <= 'z' || 'A' <= c && c <= 'Z')
				{
					nameBuilder.Append(c);
					nextIsUnderscore = false;
				}
				else if (!nextIsUnderscore)
				{
					nameBuilder.Append('_');
					nextIsUnderscore = true;
				}
			}

			string instanceNameBase = nameBuilder.ToString();
			// Check whether we have a reserved word and if so, modify the name base (instance name must be a valid ST identifier)
			var scanner = SystemInstances.LanguageModelMgr.CreateScanner(instanceNameBase, false, false, false, false);
			scanner.GetNext(out IToken token);
			// A base that does not scan as an identifier, such as a reserved word, gets a trailing
			// "_". This turns it into an ordinary identifier.
			return (token.Type == TokenType.IEC_Id) ? instanceNameBase : $"{instanceNameBase}_";
		}

		#endregion
	}
}
