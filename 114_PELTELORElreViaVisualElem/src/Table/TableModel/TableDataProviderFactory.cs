/*
 * Picks and configures the data provider for a nested table that shows a structured value. Each
 * request builds a language-model evaluation context and resolves alias types in it. The resolved
 * type is matched against a fixed map from array, user-defined and pointer type interfaces to
 * provider classes, with the base provider as fallback. The chosen class is remembered for each
 * type, and the single shared factory is reached through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// The factory of the nested-table data provider.
    /// </summary>
    sealed class TableDataProviderFactory
    {
        /// <summary>
        /// Maps a language-model type interface to the provider class used for values of that type;
        /// filled once in the constructor.
        /// </summary>
        private Hashtable tableDataProviderMappings;
        /// <summary>
        /// Cache from resolved type to the first provider created for it; later requests for the
        /// same type reuse only its class.
        /// </summary>
        private Hashtable tableDataProvider;

        #region construction
        private TableDataProviderFactory()
        {
            tableDataProviderMappings = new Hashtable();
            tableDataProviderMappings.Add(typeof(IArrayType), typeof(ArrayTableDataProvider));
            tableDataProviderMappings.Add(typeof(IUserdefType), typeof(UserDefTableDataProvider));
            tableDataProviderMappings.Add(typeof(IPointerType), typeof(PointerTableDataProvider));

            tableDataProvider = new Hashtable();
        }
        #endregion

        /// <summary>
        /// Returns the first mapping key that the runtime class of the given object implements, or
        /// null if none does. Hashtable keys come in no set order, so an object implementing
        /// several mapped interfaces may match any of them.
        /// </summary>
        private Type GetByInterfaceType(object classType)
        {
            Type InterfaceType = null;
            ICollection keys = tableDataProviderMappings.Keys;
            foreach (Type key in keys)
            {
                if (null != key)
                {
                    if (key.IsAssignableFrom(classType.GetType()))
                    {
                        InterfaceType = key;
                        break;
                    }
                }
            }
            return InterfaceType;
        }

        internal static TableDataProviderFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TableDataProviderFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gets the data provider of the nested-table.
        /// </summary>
        /// <param name="type">The structure contained by the nested-table.</param>
        /// <param name="context">The <see cref="T:PELTELOR.ElreVia.VisualElem.Table.TableModel.VisualizationContext"/>.</param>
        /// <param name="sVariableName">The variable name of the structure contained by the nested-table.</param>
        /// <returns>The data provider of the nested-table.</returns>
        internal ITableDataProvider getTableDataProvider(IType type, VisualizationContext context, string sVariableName)
        {
            if (context == null) { throw new ArgumentNullException("context"); }

            PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities6 preCompileUtilities = APEnvironment.LanguageModelUtilities.PreCompileUtils as PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities6;
            PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext lmContext = this.DetermineLanguageModelContext(context, sVariableName);
            // Aliases are resolved before lookup, so provider choice and setup see the underlying
            // type rather than the alias.
            type = preCompileUtilities.ResolveAliasType(lmContext, type);
            ITableDataProvider provider = null;
            if (null == type)
            {
                return provider;
            }
            else if (tableDataProvider.ContainsKey(type))
            {
                // Activator needs a public parameterless constructor on the provider class; the
                // cached instance serves only to name that class.
                provider = Activator.CreateInstance(tableDataProvider[type].GetType()) as ITableDataProvider;
            }
            else
            {
                Type classType = GetByInterfaceType(type);
                Type innerClassType = null;
                if ((null != classType) && tableDataProviderMappings.ContainsKey(classType))
                {
                    innerClassType = tableDataProviderMappings[classType] as Type;
                }
                else
                {
                    // Types implementing none of the mapped interfaces get the base provider, and
                    // that choice is cached too.
                    innerClassType = typeof(BaseTableDataProvider);
                }
                provider = Activator.CreateInstance(innerClassType) as ITableDataProvider;
                // The instance created here is both cached and returned, so the first caller for a
                // type receives the cached object itself.
                tableDataProvider.Add(type, provider);
            }
            // Each request gets its own provider instance of the cached provider class, so this
            // configures only the instance returned to this caller.
            if (provider != null)
            {
                provider.SetType(type);
                provider.SetVisualizationContext(context);
                provider.SetVariableName(sVariableName);
            }
            return provider;
        }

        /// <summary>
        /// Builds the context from the application and context GUIDs. It narrows the context to the
        /// signature declaring the variable only when the name is set and the signature lookup
        /// gives a non-empty GUID; otherwise it keeps the first context.
        /// </summary>
        private PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext DetermineLanguageModelContext(VisualizationContext context, string sVariableName)
        {
            PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext c = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(context.ApplicationGuid, context.LanguageModelContextGuid);
            if (!string.IsNullOrEmpty(sVariableName))
            {
                Guid declaringSignature = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(c, sVariableName);
                if (declaringSignature != Guid.Empty)
                {
                    c = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(context.ApplicationGuid, declaringSignature);
                }
            }
            return c;
        }
        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static TableDataProviderFactory _instance = null;
    }
}
