/*
 * Holds one PDO mapping entry, made of an object dictionary index, sub-index and bit length plus a
 * name and an optional I/O channel. It moves this entry between the packed 32-bit mapping value, a
 * configuration data element and a connector parameter.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class PDOMapping : ICloneable
  {
    #region Fields

    public uint uiIndex;
    public ushort usSubIndex;
    public uint uiLength;
    public string stName;
    public ushort usStartbit;
    public ushort usEndbit;
    public IOChannelDescription IoChannel;

    #endregion

    /// <summary>
    /// Packs the index into bits 16 and up, the sub-index into bits 8 to 15 and the length into
    /// bits 0 to 7: index 0x6000, sub-index 1 and length 8 give 0x60000108.
    /// </summary>
    public uint ODMappingEntry
    {
      get
      {
        return (uint)( ( uiIndex << 16 ) + ( usSubIndex << 8 ) + uiLength );
      }
      set
      {
        // The setter keeps the low byte for sub-index and length and resets the bit range to 0
        // through length minus 1; a length of 0 wraps the end bit to 0xFFFF.
        uiIndex = value >> 16;
        usSubIndex = (byte)( value >> 8 );
        uiLength = (ushort)( value & 0xFF );
        usStartbit = 0;
        usEndbit = (ushort)( uiLength - 1 );
      }
    }

    public void LoadFromConfig( IDataElement8 dataElem, IParameter IOChannelParam )
    {
      LoadFromConfig( dataElem );

      if( IOChannelParam != null )
      {
        IoChannel = new IOChannelDescription();
        IoChannel.LoadFromConfig( IOChannelParam );
      }
    }

    /// <summary>
    /// Only the Index, SubIndex and ObjectLength sub elements are read; a value the IEC integer
    /// parser rejects leaves that field unchanged.
    /// </summary>
    public void LoadFromConfig( IDataElement8 dataElem )
    {
      #region CAN4
      Object result;
      TypeClass type;
      IConverterFromIEC inFunc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
      #endregion 

      stName = dataElem.VisibleName;

      foreach( IDataElement sub in dataElem.SubElements )
      {
        switch( sub.Identifier )
        {
          case "Index":
            #region CAN4 
            if( inFunc.GetInteger( sub.Value, out result, out type ) ) 
              uiIndex = Convert.ToUInt32( result ); 
            #endregion
            break;
          case "SubIndex":
            #region CAN4 
            if( inFunc.GetInteger( sub.Value, out result, out type ) ) 
              usSubIndex = Convert.ToUInt16( result ); 
            #endregion
            break;
          case "ObjectLength":
            #region CAN4
            if( inFunc.GetInteger( sub.Value, out result, out type ) ) 
              uiLength = Convert.ToUInt32( result ); 
            #endregion
            break;
        }
      }
      usStartbit = 0;
      usEndbit = (ushort)( uiLength - 1 );
    }


    /// <summary>
    /// Reuses the parameter with lParamID when the connector's set holds one as IParameter10,
    /// otherwise adds one typed as the local PDO mapping struct, then writes the values, the access
    /// right and the download flag.
    /// </summary>
    public IParameter SaveToConfig( long lParamID, IConnector conToModify, bool bDownload, bool bReadOnly )
    {
      IParameter10 tempParam =
          conToModify.HostParameterSet.GetParameter( lParamID ) as IParameter10;

      if( tempParam == null )
      {
        tempParam = conToModify.HostParameterSet.AddParameter
            ( lParamID,
              stName,
              AccessRight.rtRead,
              AccessRight.rtFull,
              ChannelType.None,
              "localTypes:" + CANConstants.CAN_STRUCT_PDO_MAPPING

              ) as IParameter10;
      }

      IStringTable stringTable = ( conToModify.HostParameterSet as IParameterSet2 ).StringTable;

      //set the data 
      SaveToDataElement( stringTable, tempParam as IDataElement8 );

      if( bReadOnly )
        tempParam.SetAccessRight( false, AccessRight.rtRead );
      else
        tempParam.SetAccessRight( false, AccessRight.rtFull );

      tempParam.SetDownload( bDownload );

      return tempParam;
    }

    public void SaveToDataElement( IStringTable stringTable, IDataElement8 dataElem )
    {
      #region CAN4
      IConverterToIEC inFunc = APEnvironment.LanguageModelMgr.GetConverterToIEC( true, true, DisplayMode.RadixAsPrefix );
      #endregion

      foreach( IDataElement element in dataElem.SubElements )
      {
        switch( element.Identifier )
        {
          case "Index":
            #region CAN4
            element.Value = inFunc.GetInteger( uiIndex, TypeClass.UInt );
            #endregion 
            break;
          case "SubIndex":
            #region CAN4 
            element.Value = inFunc.GetInteger( usSubIndex, TypeClass.USInt );
            #endregion
            break;
          case "ObjectLength":
            #region CAN4
            element.Value = inFunc.GetInteger( uiLength, TypeClass.USInt );
            #endregion 
            break;
        }
      }

      // The name is stored as a string reference from the parameter set's string table.
      dataElem.SetName( stringTable.CreateStringRef( string.Empty, string.Empty, stName ) );
    }

    #region ICloneable Members

    /// <summary>
    /// Shallow copy: the clone shares the same IoChannel object.
    /// </summary>
    public object Clone()
    {
      return this.MemberwiseClone();
    }

    #endregion
  }
}
