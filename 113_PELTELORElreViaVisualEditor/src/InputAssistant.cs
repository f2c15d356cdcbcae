using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Category to display "Available visualizations in this project"
  /// </summary>
  [TypeGuid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}")]
  public class AvailableVisualizationsInProjectInputAssistantCategory : IInputAssistantCategory
  {
    #region IInputAssistantCategory Members
    private string m_stName = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationsProject");

    /// <summary>
    /// List of IInputAssistantItems
    /// </summary>
    /// <param name="bStructuredView">indicates to return items for structured view</param>
    /// <param name="nProjectHandle">current project handle (or 0)</param>
    /// <param name="objectGuid">current object guid</param>
    /// <returns>Available visualizations in this project</returns>
    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      return CollectItems(nProjectHandle, objectGuid);
    }

    /// <summary>
    /// Name property
    /// </summary>
    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }
    /// <summary>
    /// Structured view support
    /// </summary>
    public bool EnableStructuredView
    {
      get { return false; }
    }
    #endregion

    #region private member
    /// <summary>
    /// Application items are added before project pool items, so on a duplicate name the
    /// application item wins. The result is sorted by name using culture-sensitive comparison.
    /// </summary>
    private VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
      VisualizationCollector collector = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);
      System.Collections.Generic.Dictionary<string, VisualizationInputAssistantItem> dictCollected = new System.Collections.Generic.Dictionary<string, VisualizationInputAssistantItem>();

      foreach (VisualizationInputAssistantItem item in collector.CollectApplicationItems())
      {
        if (!dictCollected.ContainsKey(item.Name))
          dictCollected.Add(item.Name, item);
      }

      foreach (VisualizationInputAssistantItem item in collector.CollectProjectPoolItems())
      {
        if (!dictCollected.ContainsKey(item.Name))
          dictCollected.Add(item.Name, item);
      }

      VisualizationInputAssistantItem[] itemsRet = new VisualizationInputAssistantItem[dictCollected.Count];
      dictCollected.Values.CopyTo(itemsRet, 0);
      // sort alphanum
      Array.Sort<VisualizationInputAssistantItem>(itemsRet, delegate(VisualizationInputAssistantItem item1, VisualizationInputAssistantItem item2)
      {
        return string.Compare(item1.Name, item2.Name);
      });
      return itemsRet;
    }
    #endregion
  }

  /// <summary>
  /// Category to display "Available traces in this project"
  /// </summary>
  [TypeGuid("{A0FA4CC4-7AF2-4ebd-84B6-711670BBF143}")]
  public class AvailableTracesInProjectInputAssistantCategory : IInputAssistantCategory
  {
    #region IInputAssistantCategory Members
    private string m_stName = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "TracesProject");

    /// <summary>
    /// List of IInputAssistantItems
    /// </summary>
    /// <param name="bStructuredView">indicates to return items for structured view</param>
    /// <param name="nProjectHandle">current project handle (or 0)</param>
    /// <param name="objectGuid">current object guid</param>
    /// <returns>Available traces in this project</returns>
    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      return CollectItems(nProjectHandle, objectGuid);
    }

    /// <summary>
    /// Name property
    /// </summary>
    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }
    /// <summary>
    /// Structured view support
    /// </summary>
    public bool EnableStructuredView
    {
      get { return false; }
    }
    #endregion

    #region private member
    /// <summary>
    /// Trace items are returned in the order the collector yields them, without removing duplicates
    /// or sorting.
    /// </summary>
    private TraceInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
      VisualizationCollector collector = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);
      ArrayList items = new ArrayList();
      items.AddRange(collector.CollectTraceItems());
      TraceInputAssistantItem[] itemsRet = new TraceInputAssistantItem[items.Count];
      items.CopyTo(itemsRet);
      return itemsRet;
    }
    #endregion
  }
  
  /// <summary>
  /// Category to display active X controls
  /// </summary>
  [TypeGuid("{72904BDF-D9AF-44e1-8434-BFA9FCB29345}")]
  public class AvailableActiveXInputAssistantCategory : IInputAssistantCategory
  {
    #region IInputAssistantCategory Members
    private string m_stName = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ActiveXControls");

    /// <summary>
    /// List of IInputAssistantItems
    /// </summary>
    /// <param name="bStructuredView">indicates to return items for structured view</param>
    /// <param name="nProjectHandle">current project handle (or 0)</param>
    /// <param name="objectGuid">current object guid</param>
    /// <returns>Available ActiveX controls</returns>
    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      return CollectItems(nProjectHandle, objectGuid);
    }

    /// <summary>
    /// Name property
    /// </summary>
    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }
    /// <summary>
    /// Structured view support
    /// </summary>
    public bool EnableStructuredView
    {
      get { return false; }
    }
    #endregion

    #region private member
    /// <summary>
    /// Returns a single root node named Controls whose children are the registered controls;
    /// classes without a ProgID are skipped. The arguments are not used.
    /// </summary>
    private ActiveXInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
      ActiveXInputAssistantItem[] items = new ActiveXInputAssistantItem[1];
      Com.CatInformation catInfo = new Com.CatInformation();
      Com.CatRegister catReg = new Com.CatRegister();
      ArrayList activeXControls = new ArrayList();
      Guid[] categoryIDs = new Guid[] { Com.Ole32.IID_IControls };

      foreach (Guid guid in catInfo.GetClassesofImplCategories(categoryIDs))
      {
        // The ProgID serves as both the name and the display text of each item.
        string progID = Com.Ole32.ProgIDFromCLSID(guid);
        if (!string.IsNullOrEmpty(progID))
          activeXControls.Add(new ActiveXInputAssistantItem(progID, progID, "", null));
      }

      ActiveXInputAssistantItem[] itemsRet = new ActiveXInputAssistantItem[activeXControls.Count];
      activeXControls.CopyTo(itemsRet);
      items[0] = new ActiveXInputAssistantItem("Controls", "Controls", "", itemsRet);
      return items;
    }
    #endregion
  }
}
