/*
 * Immutable pair of an alias address and an auto-increment flag, both fixed by the constructor and
 * exposed only through read-only properties; the field initial values are always overwritten.
 */
namespace PELTELOR.ElreVia.Ethercat
{
   internal class ETCAliasAddressCommand
   {
      ushort _uiAliasAddress = 0x0000;   

      bool _bAutoIncrementAddress = false;

      public ETCAliasAddressCommand( ushort uiAliasAddress, bool bAutoIncrementAddress )
      {
         _uiAliasAddress = uiAliasAddress;  
         _bAutoIncrementAddress = bAutoIncrementAddress;
      }
      public ushort AliasAddress
      {
         get
         {
            return _uiAliasAddress;
         }
      }
      public bool AutoIncrementAddress
      {
         get
         {
            return _bAutoIncrementAddress;
         }
      }
   }
}
