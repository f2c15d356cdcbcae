/*
 * Simple IVariableMapping2 implementation that keeps a default variable, the mapped variable, a
 * create flag and an ID in private fields.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class VariableMapping : IVariableMapping2
  {
    string _sDefaultVariable;
    string _sVariable;
    bool _bCreateVariable;
    long _lId;

		public VariableMapping()
    {
    }

#region CAN8
		/// <summary>
		/// Copies all four values from another mapping, its ID included.
		/// </summary>
		public VariableMapping( IVariableMapping2 mapping )
		{
			_sDefaultVariable = mapping.DefaultVariable;
			_sVariable = mapping.Variable;
			_bCreateVariable = mapping.CreateVariable;
			_lId = mapping.Id;
		}
#endregion

    #region IVariableMapping2 Members

    public string DefaultVariable
    {
      get
      {
        return _sDefaultVariable;
      }
      set
      {
        _sDefaultVariable = value;
      }
    }

    public bool CreateVariable
    {
      get
      {
        return _bCreateVariable;
      }
      set
      {
        _bCreateVariable = value;
      }
    }

    public string Variable
    {
      get
      {
        return _sVariable;
      }
      set
      {
        _sVariable = value;
      }
    }

    /// <summary>
    /// Id has no setter, so only the copy constructor sets it; the parameterless constructor leaves
    /// it 0.
    /// </summary>
    public long Id
    {
      get
      {
        return _lId;
      }
    }

    #endregion
  }
}
