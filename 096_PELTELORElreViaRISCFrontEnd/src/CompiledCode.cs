using System.Collections.Generic;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// The default compiled code of a RISC back end: the entries the back end appends, the labels
  /// it defines and uses, and, once generated, the code bytes with their relocations.
  /// </summary>
  public class CompiledCode : IRiscCompiledCode2, ICompiledCode3
  {
    private IRiscBackEnd m_backend;
    private ICodeAdapter2 m_adapter;
    private List<IRiscCompiledCodeEntry> m_alEntries = new List<IRiscCompiledCodeEntry>();
    // A label stands before the entry with the stored index (the count of entries when defined).
    private Dictionary<string, int> m_htLabels = new Dictionary<string, int>();
    // Each use is the index of the entry that uses the label and the label.
    private List<KeyValuePair<int, string>> m_alUsages = new List<KeyValuePair<int, string>>();
    private MemoryStream m_msCode;
    private RelocationList m_rlRelocations = new RelocationList();
    private IDataLocation m_dataloc;

    public CompiledCode(IRiscBackEnd backend, ICodeAdapter2 adapter)
    {
      m_backend = backend;
      m_adapter = adapter;
    }

    #region IRiscCompiledCode2 Members

    public uint CurrentOffset
    {
      get
      {
        uint uiOffset = 0;
        foreach (IRiscCompiledCodeEntry cce in m_alEntries)
          uiOffset += cce.CodeSize;
        return uiOffset;
      }
    }

    public IEnumerable<IRiscCompiledCodeEntry> InstructionList
    {
      get
      {
        return m_alEntries;
      }
    }

    public void AppendEntry(IRiscCompiledCodeEntry cceNew)
    {
      m_alEntries.Add(cceNew);
    }

    public string DefineLabel(string stLabel)
    {
      m_backend.Assert(!m_htLabels.ContainsKey(stLabel), "Label defined twice: " + stLabel);
      m_htLabels[stLabel] = m_alEntries.Count;
      return stLabel;
    }

    /// <summary>
    /// The entry appended last uses the label. Slots of a jump table that have no label (null)
    /// use none.
    /// </summary>
    public void UseLabel(string stLabel)
    {
      if (stLabel == null)
        return;
      m_alUsages.Add(new KeyValuePair<int, string>(m_alEntries.Count - 1, stLabel));
    }

    /// <summary>
    /// Resolves each use of a label with the distance from the end of the using entry to the
    /// label, then writes the code, collects the relocations and places the breakpoints.
    /// </summary>
    public void Generate(ICompiledPOU cpou)
    {
      int[] anOffsets = new int[m_alEntries.Count + 1];
      for (int i = 0; i < m_alEntries.Count; i++)
        anOffsets[i + 1] = anOffsets[i] + (int)m_alEntries[i].CodeSize;

      foreach (KeyValuePair<int, string> usage in m_alUsages)
      {
        int iDefinition;
        if (!m_htLabels.TryGetValue(usage.Value, out iDefinition))
        {
          m_backend.Assert(false, "Label not defined: " + usage.Value);
          continue;
        }
        int nDistance = anOffsets[iDefinition] - anOffsets[usage.Key + 1];
        m_backend.Assert(m_alEntries[usage.Key].ResolveLabel(nDistance, usage.Value, m_backend), "Label not resolved: " + usage.Value);
      }

      m_msCode = new MemoryStream();
      m_rlRelocations = new RelocationList();
      BinaryWriter bw = new BinaryWriter(m_msCode);
      for (int i = 0; i < m_alEntries.Count; i++)
      {
        IRiscCompiledCodeEntry cce = m_alEntries[i];
        cce.WriteCode(bw, m_backend);
        cce.AddRelocations(m_rlRelocations, anOffsets[i]);
        if (cce.Breakpoint != null)
        {
          cce.Breakpoint.Offset = anOffsets[i];
          cce.AddBreakpointSuccessors(anOffsets[i], this);
        }
        if (cce.ErrorMessage != null && cpou != null)
          ((IExprement)cpou.ParseTree).AddError(cce.ErrorMessage);
      }
      bw.Flush();
    }

    #endregion

    #region ICompiledCode Members

    public int CodeSize
    {
      get
      {
        return m_msCode == null ? 0 : (int)m_msCode.Length;
      }
    }

    public IDataLocation Location
    {
      get
      {
        return m_dataloc;
      }
      set
      {
        m_dataloc = value;
      }
    }

    public IRelocationList RelocationList
    {
      get
      {
        return m_rlRelocations;
      }
    }

    public void GetCode(BinaryWriter binwriter)
    {
      binwriter.Write(m_msCode.ToArray());
    }

    public Stream GetCode()
    {
      m_msCode.Position = 0;
      return m_msCode;
    }

    /// <summary>
    /// Lists each entry at its offset, as long as the entries are kept.
    /// </summary>
    public bool GenerateDisassembly(TextWriter textwriter)
    {
      if (m_alEntries == null || m_alEntries.Count == 0)
        return false;

      uint uiOffset = 0;
      StringBuilder sb = new StringBuilder();
      foreach (IRiscCompiledCodeEntry cce in m_alEntries)
      {
        sb.Length = 0;
        cce.Disassemble(uiOffset, sb, m_backend);
        textwriter.Write(sb.ToString());
        uiOffset += cce.CodeSize;
      }
      return true;
    }

    public void ClearListEntries()
    {
      m_alEntries = null;
      m_alUsages = null;
      m_htLabels = null;
    }

    #endregion
  }
}
