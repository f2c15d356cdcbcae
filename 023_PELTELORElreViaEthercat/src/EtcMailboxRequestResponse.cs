/*
 * Plain public fields for one mailbox request or response; nothing is validated.
 */
namespace PELTELOR.ElreVia.Ethercat
{
   internal class ETCMailboxRequestResponse
   {
      public byte byMailboxType;
      public bool xReadOnlyMailbox;
      public ushort uiPacketSize;
      public byte[] abyData;
   }
}
