/*
 * Describes an I/O channel as a tree: name, unit, comments, IEC address settings, data type and
 * variable mappings, with sub-channels as children. LoadFromConfig builds the tree from a
 * configuration data element. MergeIOVariables carries names and mappings from a newly loaded tree
 * into this one, position by position. The derived class adds a bit size, and the module class
 * groups channels into input and output lists.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class IOChannelDescription
  {
    #region Public Fields
    public string stName = string.Empty;
    public string stUnit = string.Empty;
    public string stDescription = string.Empty;
    public string stUserComment = string.Empty;
    public bool bAutomaticIECAddress = true;
    public string stManualAddress = string.Empty;
    private string _stDataType = string.Empty;
    /// <summary>
    /// True when this channel or any descendant holds at least one variable mapping after
    /// LoadFromConfig.
    /// </summary>
    public bool bContainsChannelVariables = false;
    public List<IVariableMapping2> lMappings = new List<IVariableMapping2>();
    public List<IOChannelDescription> lSubChannels = new List<IOChannelDescription>();
    #endregion

    /// <summary>
    /// needed for Slave- and Modul- EDS generation. Additional Information of the device upon PLC-program is needed.
    /// </summary>
    /// <param name="stName"></param>
    public void UpdateNameRecursive( string stName )
    {
      this.stName = stName;

      // Every descendant gets the same name, not a derived one.
      foreach( IOChannelDescription subDesc in lSubChannels )
        subDesc.UpdateNameRecursive( stName );
    }

    public string stDataType
    {
      get
      {
        return _stDataType;
      }
      set
      {
        // Null or blank types skip the check; any other type must carry a namespace prefix, such
        // as the std: that LoadFromConfig adds.
        if( !string.IsNullOrWhiteSpace( value ) )
        {
          Debug.Assert( value.Contains( ":" ), "IOChannelDescription: Datatype with no namespace detected!" );
        }

        _stDataType = value;
      }
    }

    public void SetSubElement( int index, IOChannelDescription SubElement )
    {
      // Pads with nulls up to the index: with two children and index 4, nulls go in at 2, 3 and 4
      // before slot 4 is set.
      if( lSubChannels.Count <= index )
      {
        for( int i = lSubChannels.Count; i <= index; i++ )
        {
          lSubChannels.Insert( i, null );
        }
      }
      lSubChannels[ index ] = SubElement;
    }

    public IOChannelDescription GetSubElement( int index )
    {
      // An index past the end returns null instead of throwing.
      if( lSubChannels.Count > index )
        return lSubChannels[ index ];

      return null;
    }

    public void LoadFromConfig( IDataElement channelParam )
    {
      stName = channelParam.VisibleName;
      stUnit = channelParam.Unit;
      stDescription = channelParam.Description;

      // If reading BaseType throws, the data type keeps its previous value.
      try
      {
        #region CAN8 std namespace
        stDataType = "std:" + channelParam.BaseType;
        #endregion 
      }
      catch { }

      stUserComment = channelParam.UserComment;
      bAutomaticIECAddress = channelParam.IoMapping.AutomaticIecAddress;
      stManualAddress = channelParam.IoMapping.IecAddress;

      // Mappings are appended, so loading twice into one instance duplicates them.
      foreach( IVariableMapping2 mapping in channelParam.IoMapping.VariableMappings )
      {
        lMappings.Add( mapping );
        bContainsChannelVariables = true;
      }

      foreach( IDataElement sub in channelParam.SubElements )
      {
        IOChannelDescription desc = new IOChannelDescription();
        desc.LoadFromConfig( sub );
        bContainsChannelVariables = desc.bContainsChannelVariables || bContainsChannelVariables;
        lSubChannels.Add( desc );
      }
    }

    public void MergeIOVariables( IOChannelDescription NewDesc, ChannelType channelType )
    {
      MergeRecursive( NewDesc, channelType );
    }

    /// <summary>
    /// Children are paired by position, and extra children on either side are ignored. This channel
    /// takes the new mappings only when it has none and it is an input or no child reported
    /// mappings. Names, description, unit and address settings always come from the new
    /// description, while user comment and data type stay. Returns true when any child merged or
    /// this channel now has mappings.
    /// </summary>
    private bool MergeRecursive( IOChannelDescription NewDesc, ChannelType channelType )
    {
      bool bMerged = false;
      for( int i = 0; i < lSubChannels.Count; i++ )
      {
        if( i < NewDesc.lSubChannels.Count )
        {
          IOChannelDescription Channel = lSubChannels[ i ];
          IOChannelDescription SubChannel = NewDesc.lSubChannels[ i ];
          // Every subchannel is merged; bMerged records whether any of them holds mappings.
          bMerged = Channel.MergeRecursive( SubChannel, channelType ) || bMerged;
        }
      }

      if( lMappings.Count == 0 )
      {
        if( channelType == ChannelType.Input || !bMerged )
          lMappings.AddRange( NewDesc.lMappings );
      }

      stName = NewDesc.stName;
      stDescription = NewDesc.stDescription;
      stUnit = NewDesc.stUnit;
      bAutomaticIECAddress = NewDesc.bAutomaticIECAddress;
      stManualAddress = NewDesc.stManualAddress;
      return bMerged || lMappings.Count > 0;
    }
  }

  public class ExtendedIOChannelDescription : IOChannelDescription
  {
    public uint uiBitSize;
  }


  public class IOChannelModuleDescription
  {
    public List<ExtendedIOChannelDescription> lInputs = new List<ExtendedIOChannelDescription>();
    public List<ExtendedIOChannelDescription> lOutputs = new List<ExtendedIOChannelDescription>();
  }
}
