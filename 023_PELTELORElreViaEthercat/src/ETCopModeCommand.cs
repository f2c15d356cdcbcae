/*
 * Wraps one EtcOpModes value, set in the constructor and readable only through opMode, so it
 * cannot change afterwards.
 */
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
   internal class ETCopModeCommand
   {
      EtcOpModes _opmode;

      
      public ETCopModeCommand(EtcOpModes opmode)
      {
         _opmode = opmode;
      }
      public EtcOpModes opMode
      {
         get
         {
            return _opmode;
         }
      }
   }
}
