/*
 * Holds one internal attribute key string in an abstract class that only derived types can
 * construct.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DataSourceObject
{
   public abstract class LanguageModelAttributes 
   {
      /// <summary>
      /// Key string for a language model attribute, shared by code inside this assembly.
      /// </summary>
      internal const string LMATT_EXCLUSIVE_WRITESERV_FOR_OBJ = "write_by";

      protected LanguageModelAttributes()
      {
      }
   }
}
