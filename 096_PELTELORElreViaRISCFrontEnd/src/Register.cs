using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  /// <summary>
  /// A processor register of a RISC back end. Its usage counts how often it is taken; a 64-bit
  /// value lives in a register and its partner.
  /// </summary>
  public class Register : IRegister
  {
    private uint m_nNum;
    private RegisterType m_type;
    private int m_nUsage;
    private bool m_bEverUsed;
    private IRegister m_partner;

    public Register(uint nNum, RegisterType type)
    {
      m_nNum = nNum;
      m_type = type;
    }

    public uint Num
    {
      get
      {
        return m_nNum;
      }
    }

    public RegisterType Type
    {
      get
      {
        return m_type;
      }
    }

    public IRegister PartnerReg
    {
      get
      {
        return m_partner;
      }
      set
      {
        m_partner = value;
      }
    }

    public int Usage
    {
      get
      {
        return m_nUsage;
      }
    }

    /// <summary>
    /// Set once the register was taken in the current POU, so the epilog knows what to save.
    /// </summary>
    public bool EverUsed
    {
      get
      {
        return m_bEverUsed;
      }
    }

    public void Use()
    {
      m_nUsage++;
      m_bEverUsed = true;
    }

    public void Free()
    {
      if (m_nUsage > 0)
        m_nUsage--;
    }

    internal void Reset()
    {
      m_nUsage = 0;
      m_bEverUsed = false;
      m_partner = null;
    }

    public override string ToString()
    {
      return string.Format("{0}{1}", m_type == RegisterType.Float ? "F" : "R", m_nNum);
    }
  }
}
