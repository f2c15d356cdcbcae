using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// The default register manager of a RISC back end: the back end creates its registers and adds
  /// those that the front end may take; they are handed out in the order they were added.
  /// </summary>
  public class RegisterManager : IRegisterManager
  {
    private IRiscBackEnd m_backend;
    private ArrayList m_alRegisters = new ArrayList();

    public RegisterManager(IRiscBackEnd backend)
    {
      m_backend = backend;
    }

    public IRegister CreateRegister(uint nNum, RegisterType type)
    {
      return new Register(nNum, type);
    }

    public void AddRegister(IRegister reg)
    {
      m_alRegisters.Add(reg);
    }

    public ArrayList GetRegisterList(RegisterType type)
    {
      ArrayList alRegs = new ArrayList();
      foreach (IRegister reg in m_alRegisters)
      {
        if (reg.Type == type)
          alRegs.Add(reg);
      }
      return alRegs;
    }

    public IRegister AllocateRegister(RegisterType type)
    {
      foreach (IRegister reg in m_alRegisters)
      {
        if (reg.Type == type && reg.Usage == 0)
        {
          reg.Use();
          reg.PartnerReg = null;
          return reg;
        }
      }
      m_backend.Assert(false, "Expression too complex: no free register");
      return null;
    }

    public IRegister AllocateRegisterPair(bool bAligned)
    {
      return AllocateRegisterPair(RegisterType.General, bAligned);
    }

    /// <summary>
    /// Takes a register for the low word and a partner for the high word; an aligned pair is an
    /// even register and the one after it.
    /// </summary>
    public IRegister AllocateRegisterPair(RegisterType type, bool bAligned)
    {
      foreach (IRegister low in m_alRegisters)
      {
        if (low.Type != type || low.Usage != 0 || (bAligned && (low.Num & 1) != 0))
          continue;
        foreach (IRegister high in m_alRegisters)
        {
          if (high == low || high.Type != type || high.Usage != 0 || (bAligned && high.Num != low.Num + 1))
            continue;
          low.Use();
          high.Use();
          low.PartnerReg = high;
          high.PartnerReg = null;
          return low;
        }
      }
      m_backend.Assert(false, "Expression too complex: no free register pair");
      return null;
    }

    /// <summary>
    /// Frees the register and the partner that holds the high word of its value.
    /// </summary>
    public void FreeRegister(IRegister reg)
    {
      if (reg == null)
        return;
      reg.Free();
      if (reg.PartnerReg != null)
        reg.PartnerReg.Free();
    }

    public void Reset()
    {
      foreach (IRegister reg in m_alRegisters)
      {
        Register r = reg as Register;
        if (r != null)
          r.Reset();
      }
    }

    /// <summary>
    /// True when no register is taken any more.
    /// </summary>
    public bool CheckState()
    {
      foreach (IRegister reg in m_alRegisters)
      {
        if (reg.Usage != 0)
          return false;
      }
      return true;
    }
  }
}
