/*
 * Bundles the compile information, module repository, project handle and message list that the
 * analysis methods read. The properties return the stored references as given, so anything added
 * through Messages lands in the caller's own list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

//DOC: Analyzes a module's composition

namespace PELTELOR.ElreVia.Composer {

// ===== AnalyzerArgs =====

public class AnalyzerArgs : IAnalyzerArgs {
  private ICompileInfo m_ci;
  private IModuleRepository m_mrep;
  private IList<IMsg> m_msgs;
  private int m_nProj;

  public AnalyzerArgs(ICompileInfo ci, IModuleRepository mrep, int nProj, IList<IMsg> msgs) {
    // A project handle of -1 is rejected along with the null references, all through the same
    // ArgumentNullException.
    if (ci == null || mrep == null || msgs == null || nProj == -1)
      throw new ArgumentNullException("AnalyzerArgs");
    
    m_ci = ci;
    m_mrep = mrep;
    m_msgs = msgs;
    m_nProj = nProj;
  }

  public ICompileInfo CompileInfo {
    get {
      return m_ci;
    }
  }

  public IModuleRepository Repository {
    get {
      return m_mrep;
    }
  }

  public IList<IMsg> Messages {
    get {
      return m_msgs;
    }
  }

  public int ProjectHandle {
    get {
      return m_nProj;
    }
  }
}

} // namespace PELTELOR.ElreVia.Composer
