namespace PELTELOR.ElreVia.Ethercat
{
   //*************************************************************
   // Command object for CoE access
   //*************************************************************
   internal class ETCCoERequestResponse
   {
      public ETCCoESDOCommands bySDOCommand;
      public ushort uiIndex;
      public byte bySubIndex;
      public ushort uiCompleteDataSize;      //Complete data size if segmentet transfer
      public ushort uiPacketOffset;          //Current packet offset if segmentet transfer
      public byte byPacketSize;              //size of data
      public byte[] byData;                  //Payload of datagram
	  

      /// <summary>
      /// Values 0 and 1 are requests, 2 and 3 their matching replies, and 4 marks a failed access.
      /// </summary>
      internal enum ETCCoESDOCommands
      {
         SDOREAD = 0,
         SDOWRITE= 1,
         SDOREADRESPONSE = 2,
         SDOWRITERESPONSE = 3,
         SDOERROR = 4,
      }
   }  
}
