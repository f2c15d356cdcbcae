namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// This class is used to store common methods used for redundancy device editors (master and slave).
    /// </summary>
    public static class RedundancyHelper
    {
        /// <summary>
        /// The first id is only checked for presence on a device's connectors. The second is read
        /// from the target device and holds the GUID string.
        /// </summary>
        private const long EnableCpuRedundancyParameterId = 0x8500000B;
        private const long PrimaryCpuGuidParameterId = 0x8500000C;

        /// <summary>
        /// Device category ids compared against DeviceInfo.Categories.
        /// </summary>
        private const int CpuCategoryId = 43000;
        private const int TargetCategoryId = 4096;

        /// <summary>
        /// Determines whether the specified device object is primary CPU.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <returns>
        /// <c>true</c> if the specified device object is primary CPU; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static bool IsPrimaryCpu(int projectHandle, Guid objectGuid)
        {
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

            // Unknown objects, devices without the redundancy parameter, and projects without a
            // configured primary all count as primary. Only a redundant CPU that is not the
            // configured one returns false.
            if (metaObject != null && HasCpuRedundancyParameter(metaObject) == true)
            {
                IMetaObjectStub primaryCpu = GetPrimaryCpu(metaObject.ProjectHandle);

                if (primaryCpu != null)
                {
                    return primaryCpu.ObjectGuid == metaObject.ObjectGuid;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified device object guid is CPU.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <returns>
        /// <c>true</c> if the specified device object guid is CPU; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static bool IsCpu(int projectHandle, Guid objectGuid)
        {
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

            if (metaObject != null)
            {
                IDeviceObject deviceObject = metaObject.Object as IDeviceObject;

                if (deviceObject != null)
                {
                    return deviceObject.DeviceInfo.Categories.Contains(CpuCategoryId);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the primary CPU device object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>
        /// The primary CPU device object.
        /// </returns>
        public static IDeviceObject GetPrimaryCpuDeviceObject(int projectHandle)
        {
            IMetaObjectStub primaryCpuMetaObjectStub = RedundancyHelper.GetPrimaryCpu(projectHandle);

            IDeviceObject primaryCpuDeviceObject = null;

            if (primaryCpuMetaObjectStub != null)
            {
                // Null when no primary is configured, or when the configured object is not a
                // device in the CPU category.
                primaryCpuDeviceObject = GetDevicesByCategory(projectHandle, CpuCategoryId).Where(x => x.MetaObject.ObjectGuid == primaryCpuMetaObjectStub.ObjectGuid).FirstOrDefault();
            }

            return primaryCpuDeviceObject;
        }

        /// <summary>
        /// Gets the secondary CPU device object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>
        /// The secondary CPU device object.
        /// </returns>
        public static IDeviceObject GetSecondaryCpuDeviceObject(int projectHandle)
        {
            IMetaObjectStub primaryCpuMetaObjectStub = RedundancyHelper.GetPrimaryCpu(projectHandle);

            IDeviceObject secondaryCpuDeviceObject = null;

            if (primaryCpuMetaObjectStub != null)
            {
                // The first CPU-category device that is not the primary, in the order
                // GetAllObjects yields them. With more than two CPUs, only one is returned. Null
                // when no primary is configured.
                secondaryCpuDeviceObject = GetDevicesByCategory(projectHandle, CpuCategoryId).Where(x => x.MetaObject.ObjectGuid != primaryCpuMetaObjectStub.ObjectGuid).FirstOrDefault();
            }

            return secondaryCpuDeviceObject;
        }

        /// <summary>
        /// Determines whether the specified device object has cpu redundancy parameter.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>
        /// <c>true</c> if the specified device object has cpu redundancy parameter; otherwise, <c>false</c>.
        /// </returns>
        private static bool HasCpuRedundancyParameter(IMetaObject metaObject)
        {
            if (metaObject != null)
            {
                IDeviceObject deviceObject;

                if ((deviceObject = metaObject.Object as IDeviceObject) != null)
                {
                    foreach (IConnector connector in deviceObject.Connectors)
                    {
                        // Only the presence of the parameter is checked, not its value.
                        if (connector.HostParameterSet != null && connector.HostParameterSet.Contains(EnableCpuRedundancyParameterId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the primary CPU.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>
        /// The primary CPU meta object stub.
        /// </returns>
        private static IMetaObjectStub GetPrimaryCpu(int projectHandle)
        {
            // Only the first device in the target category is consulted.
            IDeviceObject targetDevice = GetDevicesByCategory(projectHandle, TargetCategoryId).FirstOrDefault();

            if (targetDevice != null)
            {
                IParameter8 targetGuidParameter = null;

                foreach (IConnector connector in targetDevice.Connectors)
                {
                    // Connectors without a host parameter set are skipped. The loop stops at the
                    // first connector holding the parameter as an IParameter8.
                    if (connector.HostParameterSet != null)
                    {
                        targetGuidParameter = connector.HostParameterSet.GetParameter(PrimaryCpuGuidParameterId) as IParameter8;
                    }

                    if (targetGuidParameter != null)
                    {
                        break;
                    }
                }

                if (targetGuidParameter != null)
                {
                    // Single quotes around the stored value are removed before parsing. An empty
                    // value means no primary is set. A non-empty value that is not a GUID makes
                    // the Guid constructor throw FormatException.
                    string guidValue = targetGuidParameter.Value.Replace("'", string.Empty);

                    if (string.IsNullOrEmpty(guidValue) == false)
                    {
                        Guid primaryCpuUid = new Guid(guidValue);
                        return SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, primaryCpuUid);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the devices by category.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="category">The category.</param>
        /// <returns>The devices by category.</returns>
        private static IEnumerable<IDeviceObject> GetDevicesByCategory(int projectHandle, int category)
        {
            // Lazy iterator: the project's objects are read again on each enumeration, and reading
            // stops as soon as a caller like FirstOrDefault has its result.
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid);

                if (metaObject != null)
                {
                    IDeviceObject deviceObject = metaObject.Object as IDeviceObject;

                    if (deviceObject != null)
                    {
                        foreach (int id in deviceObject.DeviceInfo.Categories)
                        {
                            // A device is yielded once per matching category entry, so one that
                            // lists the same id twice appears twice.
                            if (id == category)
                            {
                                yield return deviceObject;
                            }
                        }
                    }
                }
            }
        }
    }
}
