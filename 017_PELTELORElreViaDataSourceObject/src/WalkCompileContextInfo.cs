/*
 * Bundles what a walk over a compile context needs: the context itself, a global scope created
 * from it, the data server and using application guids, a types information collector and a
 * namespaces cache. All of these are set once at construction and then only read.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;

namespace PELTELOR.ElreVia.DataSourceObject
{
   public class WalkCompileContextInfo
   {
      private WalkTypesInformationCollector _typesInfoCollector;
      private PELTELOR.ElreVia.Core.LanguageModel.ICompileContext _comcon = null;
      private PELTELOR.ElreVia.Core.LanguageModel.IScope _scope = null;
      private Guid _gdApplicationDataserver;
      private Guid _gdUsingApplication;
      /// <summary>
      /// The field initializer runs before the constructor body, giving each instance its own
      /// cache.
      /// </summary>
      private INamespacesCache _nsCache = GetNamespacesCache();

      public WalkCompileContextInfo(PELTELOR.ElreVia.Core.LanguageModel.ICompileContext comconToWalk, Guid gdApplicationDataserver, Guid gdUsingApplication)
      {
         if (comconToWalk == null)
            throw new ArgumentNullException("comconToWalk");

         // Only the data server application guid is required; the using application guid may be
         // empty.
         if (gdApplicationDataserver == Guid.Empty)
            throw new ArgumentException("gdApplicationDataserver");

         _comcon = comconToWalk;
         // Creates the global scope once here, so every reader of Scope shares the same instance.
         _scope = _comcon.CreateGlobalIScope() ;
         _gdApplicationDataserver = gdApplicationDataserver;
         _gdUsingApplication = gdUsingApplication;
         _typesInfoCollector = new WalkTypesInformationCollector(_comcon);
      }

      public PELTELOR.ElreVia.Core.LanguageModel.ICompileContext CompileContext
      {
         get { return _comcon; }
      }

      public PELTELOR.ElreVia.Core.LanguageModel.IScope Scope
      {
         get { return _scope; }
      }

      public Guid ApplicationDataserver
      {
         get { return _gdApplicationDataserver; }
      }

      public Guid UsingApplication
      {
         get { return _gdUsingApplication; }
      }

      internal INamespacesCache NamespacesCache
      {
         get { return _nsCache; }
      }

      public WalkTypesInformationCollector TypesInformationCollector
      {
         get { return _typesInfoCollector; }
      }

      /// <summary>
      /// Chooses the cache implementation from the compiler version flag, using the older variant
      /// below 3.5.1.
      /// </summary>
      private static INamespacesCache GetNamespacesCache()
      {
         if (CompilerVersions.GE_V35_1)
            return new NamespacesCache();
         return new NamespacesCache_Before_35_1();
      }
   }

}
