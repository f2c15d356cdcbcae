/*
 * Declares a service contract for creating, loading and saving registries that collect messages
 * under a product name and version. A static factory obtains that service from the component
 * manager using a fixed GUID.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace License
{
  public static class Plugin
  {
    public static class Constants
    {
      public const String OccuranceRegistryServiceId = "{abf99b55-ae92-4a80-8e0c-9391ac129031}";

      /// <summary>
      /// Parsed from the string constant above, so both forms identify the same service.
      /// </summary>
      public static readonly Guid OccuranceRegistryServiceGuid = new Guid(OccuranceRegistryServiceId);
    }

    public static IOccuranceRegistryService CreateOccuranceRegistryService()
    {
      IOccuranceRegistryService occuranceRegistryService = ComponentManager.Singleton.CreateInstance<IOccuranceRegistryService>(Plugin.Constants.OccuranceRegistryServiceGuid);
      return occuranceRegistryService;
    }
  }

  public interface IOccuranceRegistry
  {
    String ProductName { get; set; }
    String ProductVersion { get; set; }
    void AddOccurance(String msg);
  }

  public interface IOccuranceRegistryService
  {
    IOccuranceRegistry Create();
    /// <summary>
    /// A registry loads either by project handle or from an open file stream, but it saves only by
    /// project handle.
    /// </summary>
    IOccuranceRegistry Load(Int32 projectHandle);
    IOccuranceRegistry Load(System.IO.FileStream fileStream);
    void Save(Int32 projectHandle, IOccuranceRegistry registry);
  }
}
