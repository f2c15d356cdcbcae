/*
 * Public fields holding a file transfer request (file names, password) and its result (response
 * kind, error text, sizes, offset, data), with no validation.
 */
namespace PELTELOR.ElreVia.Ethercat
{
   internal class ETCUpDownload
   {
      public string stFoeFileName = string.Empty;
      public string stFilename = string.Empty;
      public uint uiPassword = 0;
      
      //Result after protocol
      public string stErrorText = string.Empty;
      /// <summary>
      /// Starts at 0, a value none of the Response members uses.
      /// </summary>
      public ETCUpDownload.Response byResponse = 0;
      public uint uiCompleteDataSize = 0;
      public uint uiPacketOffset = 0;
      public ushort uiPacketSize = 0;
      public byte[] byData = null;               

      public byte[] byCompareData = null;
      
      internal enum Response : byte
      {
         ReadResponse = 0x01,
         WriteResponse= 0x02,
         ErrorResponse =0x03,
      }
   } 

}
