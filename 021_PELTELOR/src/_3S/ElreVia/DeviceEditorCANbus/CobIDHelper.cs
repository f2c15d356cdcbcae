/*
 * Turns COB-ID formula text into numbers through the formula parser, checks emergency and PDO
 * COB-IDs by their function-code bits, and checks or rewrites the COB-ID parameters of a device
 * connector against their formulas. CheckAndChangeCobIds goes through the emergency parameter,
 * then the receive and transmit PDO slots, then any safety connector. For each of these it calls
 * the internal CalcCobID, which either compares the stored value or writes back a prefixed hex
 * value. Bit 31 marks a disabled entry and bit 30 is handled as the RTR bit. GetAllPDOCobID
 * gathers the PDOs of remote devices under a master so FindSuggestedCobId can pick a COB-ID that
 * no other PDO uses.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using MathFunctions = PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class CobIDHelper
  {
    /// <summary>
    /// Evaluate the generic value of the cob id to a number
    /// </summary>
    /// <param name="stValue"></param>
    /// <returns></returns>
    public static uint CalcCobID( string stValue )
    {
      //Account for node Ids
      uint uiPDOCobID;

      //Eval the cob id only, dont care about the nodeid here.
      MathFunctions.COBIDFormulaParser.CalculateCOBID( 0, stValue, out uiPDOCobID );

      return uiPDOCobID;
    }

    /// <summary>
    /// Evalute the formula for a specific nodeID
    /// </summary>
    /// <param name="uiNodeID"></param>
    /// <param name="pdo"></param>
    public static void CalcCobID( uint uiNodeID, PDO pdo )
    {
      // Any exception from the parser, or a null PDO, leaves pdo.pdodata.uiCobID at its old value.
      try
      {
        //Account for node Ids
        uint uiPDOCobID;
        MathFunctions.COBIDFormulaParser.CalculateCOBID( uiNodeID, pdo.stGenericCobID, out uiPDOCobID );

        // Bit 31 follows pdo.Enabled: a formula result of 0x80000181 becomes 0x181 when enabled,
        // and 0x181 becomes 0x80000181 when disabled.
        if( ( uiPDOCobID & 0x80000000u ) != 0 && pdo.Enabled )
          uiPDOCobID = uiPDOCobID & 0x7FFFFFFFu;    //unset bit

        if( !pdo.Enabled )
          uiPDOCobID = uiPDOCobID | 0x80000000u;     //set MSB if disable

        pdo.pdodata.uiCobID = uiPDOCobID;

      }
      catch { }
    }

    /// <summary>
    /// Get all configured PDO cob ids.
    /// </summary>
    /// <param name="master"></param>
    /// <returns></returns>
    public static List<PDO> GetAllPDOCobID( IDeviceObject master, bool bLoadEDSInfo )
    {
      // A null master yields null rather than an empty list; the recursive calls below only pass
      // non-null device objects.
      List<PDO> lcobIDs = new List<PDO>();

      if( master == null )
        return null;

      //Get all the slaves
      foreach( System.Guid guidSub in master.MetaObject.SubObjectGuids )
      {
        // Each sub object is opened for reading in the master's project; when
        // CANHelper.GetDeviceObject returns null the child is skipped.
        IDeviceObject deviceObj = CANHelper.GetDeviceObject( APEnvironment.ObjectMgr.GetObjectToRead( master.MetaObject.ProjectHandle, guidSub ) );

        // Achtung
        // Remote Devices have Remote Modules as subobject, and hence the device editor manager adds RemoteModules as children
        // so delegate down the tree

        if( deviceObj != null )
        {

          if( deviceObj.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || deviceObj.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE )
          {
            List<PDO> pdos = GetAllPDOCobIDFromDevice( deviceObj, bLoadEDSInfo );
            lcobIDs.AddRange( pdos );
          }
          else
          {
            // Any other child is searched recursively, so remote devices nested at deeper levels
            // are collected too.
            List<PDO> pdos = GetAllPDOCobID( deviceObj, bLoadEDSInfo );
            lcobIDs.AddRange( pdos );
          }
        }
      }

      return lcobIDs;
    }

    /// <summary>
    /// Loads two PDOHelper instances on the same device, first with false and then with true, and
    /// appends their PDO lists in that order; both share one EDS helper, which is null when
    /// bLoadEDSInfo is false.
    /// </summary>
    public static List<PDO> GetAllPDOCobIDFromDevice( IDeviceObject device, bool bLoadEDSInfo )
    {
      List<PDO> lcobIDs = new List<PDO>();

      EDSFileHelper _m_edsFileHelper = bLoadEDSInfo ? new EDSFileHelper( device.MetaObject ) : null;

      PDOHelper pdoHelper = new PDOHelper( false, device, _m_edsFileHelper );
      pdoHelper.LoadPDOFromConfig();

      lcobIDs.AddRange( pdoHelper.GetPDOParameter );

      pdoHelper = new PDOHelper( true, device, _m_edsFileHelper );
      pdoHelper.LoadPDOFromConfig();

      lcobIDs.AddRange( pdoHelper.GetPDOParameter );

      return lcobIDs;
    }

    /// <summary>
    /// Accepts a COB-ID only when it fits in 11 bits and bits 7 to 10 equal 1, that is 0x080 to
    /// 0x0FF: 0x085 passes, 0x185 fails because (0x185 &gt;&gt; 7) &amp; 0xF is 3, and any value
    /// with flag bits set fails as larger than 0x7FF.
    /// </summary>
    public static bool CheckEmergencyCobID( uint uiCobID )
    {
      //Check if cobid is conform
      uint uiEmergencyBitCheck = ( uiCobID >> 7 ) & 0x0f;
      if( ( uiCobID > 0x07ff ) ||
          ( uiEmergencyBitCheck != 0x01 ) )
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Accepts function codes 3 to 10 (0x180 to 0x57F) or values in 0x681 to 0x6DF; the 0x7FFF mask
    /// drops bits 15 and up, so 0x80000201 passes as 0x201, while 0x701 fails because its function
    /// code is 0xE.
    /// </summary>
    public static bool CheckPDOCobID( uint uiCobID )
    {
      //Check if cobids are conform
      uint uiPDOBitCheck = ( uiCobID >> 7 ) & 0x0f;
      uint uiNodeID = uiCobID & 0x7fff;
      if( ( uiNodeID > 0x07ff ) ||
          ( ( uiPDOBitCheck < 0x03 || uiPDOBitCheck > 0x0A ) &&
           ( uiNodeID < 0x681 || uiNodeID > 0x6DF ) ) )
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Calculates the new cob ids by evaluating the #formula text and overwrites the sub element of the parameter specified.
    /// </summary>
    /// <param name="bCheckOnly"></param>
    /// <param name="stText"></param>
    /// <param name="param"></param>
    /// <param name="stSubElement"></param>
    /// <param name="state"></param>
    /// <param name="uiNodeId"></param>
    /// <param name="uiCobId"></param>
    /// <returns></returns>
    internal static bool CalcCobID( bool bCheckOnly, string stText, IParameter param, string stSubElement, Tristate state, uint uiNodeId, out uint uiCobId )
    {
      // This converter formats the final value as an unsigned 32-bit integer with a radix prefix
      // for writing back.
      IConverterToIEC inFunc = APEnvironment.LanguageModelMgr.GetConverterToIEC( true, true, DisplayMode.RadixAsPrefix );

      try
      {
        uint uiFunctionResult;
        //If called with disabled bit then this returns a result with MSB set
        MathFunctions.COBIDFormulaParser.CalculateCOBID( uiNodeId, stText, out uiFunctionResult );

        // Tristate.tristate, which the PDO slots pass, leaves bit 31 as the formula produced it.
        if( state == Tristate.off )
          uiFunctionResult |= 0x80000000u;

        if( state == Tristate.on )
          uiFunctionResult &= 0x7FFFFFFFu;

        // A missing sub element or any other exception in this block lands in the outer catch,
        // which returns false with uiCobId set to 0.
        string stParameterResult = param.SubElements[ stSubElement ].Value;

        IConverterFromIEC outFunc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
        uint uiFunctionResult2 = 0;

        object val;
        TypeClass type;

        // A stored value that cannot be parsed counts as 0, so it has no disabled bit and a node
        // part of 0.
        try
        {
          outFunc.GetInteger( stParameterResult, out val, out type );
          uiFunctionResult2 = System.Convert.ToUInt32( val );
        }
        catch { }

        // These two steps make bit 31 of the result equal to bit 31 of the stored value, whatever
        // state asked for: formula 0x181 with stored 0x80000181 gives 0x80000181, and formula
        // 0x80000181 with stored 0x181 gives 0x181.
        if( ( uiFunctionResult2 & 0x80000000u ) != 0 )
          uiFunctionResult |= 0x80000000u;

        if( ( uiFunctionResult & 0x80000000u ) != 0 && 
            ( uiFunctionResult2 & 0x80000000u ) == 0 )
          uiFunctionResult &= 0x7FFFFFFFu;
           

        string stHexNumber = inFunc.GetInteger(uiFunctionResult, TypeClass.UDInt );
        // uiCobId receives the value even when the sub element is then left unchanged.
        uiCobId = uiFunctionResult;

        if( param.HasSubElements )
        {
          // In check-only mode nothing is written, and a mismatch in the lower 31 bits is the only
          // way to get false without an exception.
          if( bCheckOnly )
          {
            //Only test for equality of the node part and the node number, dont care about the disabled bit
            if( ( uiFunctionResult2 & 0x7FFFFFFFu ) != ( uiFunctionResult & 0x7FFFFFFFu ) )
              return false;
          }
          else
          {
            if( CANConstants.CAN_PARAMETER_PDO_COBID == stSubElement )   //generic cob ids, display formula
            {
              // The sub element is rewritten only when its parsed value differs, so an unchanged
              // parameter is not touched.
              if( uiFunctionResult2 != uiCobId )        //formula
                param.SubElements[ stSubElement ].Value = stHexNumber;
            }
            else if( uiFunctionResult2 != uiCobId ) //normal cob id number
              param.SubElements[ stSubElement ].Value = stHexNumber;
          }
        }

        // True means the value matched or was written; a parameter without sub elements also
        // returns true after the calculation.
        return true;
      }
      catch
      {
        uiCobId = 0;
        return false;
      }
    }



    /// <summary>
    /// Returns true only when bCheckOnly is set and a COB-ID disagrees with its formula or fails to
    /// evaluate, or when the safety helper reports true. In every other case, a null connector
    /// included, it returns false. Without bCheckOnly, each present parameter is rewritten from its
    /// formula with the given node ID.
    /// </summary>
    public static bool CheckAndChangeCobIds( uint uiNodeId, bool bCheckOnly, bool bEmergencyEnabled, IConnector con )
    {
      uint uiTemp = 0;
      if( con == null )
        return false;

      if( con.HostParameterSet.Contains( CANConstants.CAN_DEVICE_EMERGENCY ) )
      {
        //Emergency
        IParameter paramEmergency = con.HostParameterSet.GetParameter( CANConstants.CAN_DEVICE_EMERGENCY );
        if( paramEmergency != null )
        {
          Tristate state = Tristate.off;
          if( bEmergencyEnabled )
            state = Tristate.on;

          if( con.HostParameterSet.Contains( CANConstants.CAN_DEVICE_GENERICEMCYCOBID ) )
          {
            string text = con.HostParameterSet.GetParameter( CANConstants.CAN_DEVICE_GENERICEMCYCOBID ).Value;
            // Single quotes are stripped so the parser gets bare formula text; an empty formula
            // skips the emergency entry.
            text = text.Replace( "'", "" );
            if( !string.IsNullOrEmpty( text ) )
            {
              if( !CobIDHelper.CalcCobID( bCheckOnly, text, paramEmergency, CANConstants.CAN_EMERGENCY_EMCYCOBID, state, uiNodeId, out uiTemp ) )
              {
                //Invalid value, called for check only
                if( bCheckOnly )
                  return true;
              }
            }
          }
        }
      }

      // Pass 0 handles receive PDOs and pass 1 transmit PDOs; each pass covers 512 address slots
      // from its start address.
      for( int i = 0; i < 2; i++ ) //r and t
      {
        // The supported count comes from the connector; a missing, unparsable or zero value
        // becomes 512, so the whole range is scanned.
        int uiMappedValues = 0;

        //PDO Parsing
        long lPdoIterator;
        long lStopAddress;
        long lPdoIndex = 0;

        if( i == 0 )
        {
          if( con.HostParameterSet.Contains( CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED ) )
            int.TryParse(
                con.HostParameterSet.GetParameter( CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED ).Value, out uiMappedValues );

          lPdoIterator = CANConstants.CAN_PDORECEIVE_START_ADDRESS;
          lStopAddress = lPdoIterator + ( 511 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO );
        }
        else
        {
          if( con.HostParameterSet.Contains( CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED ) )
            int.TryParse(
                con.HostParameterSet.GetParameter( CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED ).Value, out uiMappedValues );

          lPdoIterator = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS;
          lStopAddress = lPdoIterator + ( 511 * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO );
        }

        if( uiMappedValues == 0 )
          uiMappedValues = 512;

        // Each slot holds the COB-ID parameter at its base address and the formula text at base
        // plus 1.
        for( ; lPdoIterator <= lStopAddress; lPdoIterator += CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO )
        {
          if( con.HostParameterSet.Contains( lPdoIterator ) )
          {
            if( con.HostParameterSet.Contains( lPdoIterator + 1 ) )
            {
              string text = con.HostParameterSet.GetParameter( lPdoIterator + 1 ).Value;
              text = text.Replace( "'", "" );

              IParameter param = con.HostParameterSet.GetParameter( lPdoIterator );
              if( param != null )
              {
                if( !CobIDHelper.CalcCobID( bCheckOnly, text, param, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, uiNodeId, out uiTemp ) )
                {
                  //Invalid value, called for check only
                  if( bCheckOnly )
                    return true;
                }
              }
            }

            // Every present slot counts, even one without a formula text, so with a supported
            // count of 4 the scan stops right after the fourth slot found, however many empty
            // addresses lie between.
            lPdoIndex++;
          }

          if( lPdoIndex >= uiMappedValues )
            break;
        }
      }


      //SAFE PDO Parsing
      IConnector safetyCon = CANHelper.GetSafetyRemoteDeviceConnector( con.GetDeviceObject() );
      // Safety PDOs on the device's safety connector, when it has one, go to SafetyCOBIDHelper
      // with the same node ID and mode.
      if( safetyCon != null )
      {
        if( Safety.SafetyCOBIDHelper.CheckAndChangeCobIds( uiNodeId, bCheckOnly, safetyCon ) )
        {
          //Invalid value, called for check only
          if( bCheckOnly )
            return true;
        }
      }

      return false;
    }



    /// <summary>
    /// Takes the emergency enable flag from the emergency parameter; a missing parameter, an empty
    /// value or text that bool.TryParse rejects leaves it false before delegating.
    /// </summary>
    public static bool CheckAndChangeCobIds( uint uiNodeId, bool bCheckOnly, IConnector con )
    {
      bool bEmergency = false;
      if( con == null )
        return false;

      if( con.HostParameterSet.Contains( CANConstants.CAN_DEVICE_EMERGENCY ) )
      {
        IParameter paramEmergency = con.HostParameterSet.GetParameter( CANConstants.CAN_DEVICE_EMERGENCY );
        if( paramEmergency != null )
        {
          string value = paramEmergency.SubElements[ CANConstants.CAN_EMERGENCY_ENABLE ].Value;

          if( !string.IsNullOrEmpty( value ) )
            bool.TryParse( value, out bEmergency );
        }
      }

      return CheckAndChangeCobIds( uiNodeId, bCheckOnly, bEmergency, con );
    }

    /// <summary>
    /// Tries each COB-ID from uiStartCobID to uiLastCobId inclusive and takes the first one that no
    /// PDO in allpdos uses as its current or suggested COB-ID; when all are taken it returns false
    /// and uiSuggestedCobID stays unchanged.
    /// </summary>
    private static bool SearchSuggestedCobId( PDO pdo, List<PDO> allpdos, uint uiStartCobID, uint uiLastCobId )
    {
      do
      {
        bool bFound = false;
        foreach( PDO d in allpdos )
        {
          // The mask clears only bit 30, so an entry with bit 31 set never equals a candidate
          // here, and a disabled PDO does not block its number.
          if( ( d.pdodata.uiCobID & 0xBFFFFFFFu ) == uiStartCobID || //do not take the rtr bit in account
              ( d.uiSuggestedCobID & 0xBFFFFFFFu ) == uiStartCobID ) //do not take the rtr bit in account
          {
            bFound = true;
            break;
          }
        }

        if( !bFound )
        {
          pdo.uiSuggestedCobID = uiStartCobID;
          // Bit 30 is copied from the PDO's own formula evaluated with node 0, so the suggestion
          // keeps that bit when the formula has it.
          pdo.uiSuggestedCobID |= CalcCobID( pdo.stGenericCobID ) & 0x40000000u;
          return true;
        }

        uiStartCobID++;
      } while( uiStartCobID <= uiLastCobId );

      return false;
    }

    /// <summary>
    /// Looks first in 0x681 to 0x6DF, then goes from node ID 0x7F down to 0x40 at four offsets
    /// chosen by uiPDOIndex: 0x180 to 0x480 above 0x15FF, otherwise 0x200 to 0x500. For example
    /// node 0x7F is tried as 0x1FF, 0x2FF, 0x3FF and 0x4FF before node 0x7E. If nothing is free the
    /// suggestion is left as it was.
    /// </summary>
    public static void FindSuggestedCobId( PDO pdo, List<PDO> allpdos )
    {
      if( SearchSuggestedCobId( pdo, allpdos, 0x681, 0x6DF ) )
        return;

      uint temp;
      if( pdo.uiPDOIndex > 0x15ff )
      {
        for( uint uiNodeID = 0x7f; uiNodeID > 0x3f; uiNodeID-- )
        {
          temp = uiNodeID + 0x180;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x280;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x380;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x480;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;
        }
      }
      else
      {
        for( uint uiNodeID = 0x7f; uiNodeID > 0x3f; uiNodeID-- )
        {
          temp = uiNodeID + 0x200;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x300;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x400;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;

          temp = uiNodeID + 0x500;
          if( SearchSuggestedCobId( pdo, allpdos, temp, temp ) )
            return;
        }
      }

    }

  }
}
