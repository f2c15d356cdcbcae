/*
 * Holds a two-byte header, a number low byte followed by a service byte, built either from two
 * consecutive array bytes or from explicit values, and written back out in the same order by
 * ToByteList.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class ETCStructCanOpenHeader
   {
      private byte _byNumberLo;
      private byte _byService;

      internal ETCStructCanOpenHeader(Byte[] byArray, Int32 iOffset)
      {
         // Reads iOffset and iOffset + 1, so the array must hold at least two bytes from iOffset.
         _byNumberLo = byArray[iOffset];
         _byService = byArray[iOffset + 1];
      }
      internal ETCStructCanOpenHeader(Byte byNumberLo, Byte byService)
      {
         _byNumberLo = byNumberLo;
         _byService = byService;
      }

      #region Properties
      internal Byte NumberLo
      {
         get
         {
            return _byNumberLo;
         }
      }
      internal Byte Service
      {
         get
         {
            return _byService;
         }
      }
      internal LList<Byte> ToByteList
      {
         get
         {
            LList<Byte> byBufferList = new LList<Byte>();
            byBufferList.Add(_byNumberLo);
            byBufferList.Add(_byService);
            return byBufferList;
         }
      }
      #endregion
   }
}
