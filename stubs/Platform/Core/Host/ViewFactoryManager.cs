// Stand-in for the platform's view factory manager: the view and editor view factories of the
// loaded parts by type guid, and the editors that accept an object type. Created by its type guid
// too (the drive tool's view manager asks for it so).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{B744C7B9-86E1-47E3-AC32-44B756DE8A2B}")]
    public class ViewFactoryManager : IViewFactoryManager
    {
        Dictionary<Guid, IViewFactory> _viewFactories;
        Dictionary<Guid, IModelessEditorViewFactory> _editorFactories;

        static Dictionary<Guid, T> Create<T>()
        {
            var factories = new Dictionary<Guid, T>();
            foreach (Type type in ComponentManager.Singleton.Types.Where(t => typeof(T).IsAssignableFrom(t) && TypeGuidAttribute.FromType(t) != null))
            {
                try
                {
                    factories[TypeGuidAttribute.FromType(type).Guid] = (T)ComponentManager.Singleton.Create(type);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not create {0}: {1}", type.FullName, (ex.InnerException ?? ex).Message);
                }
            }
            return factories;
        }

        public IDictionary<Guid, IViewFactory> ViewFactories
        {
            get { return _viewFactories ?? (_viewFactories = Create<IViewFactory>()); }
        }

        /// <summary>The factories of the editors that open on objects (not the properties pages).</summary>
        public IDictionary<Guid, IModelessEditorViewFactory> EditorViewFactories
        {
            get { return _editorFactories ?? (_editorFactories = Create<IModelessEditorViewFactory>()); }
        }

        public IViewFactory GetViewFactory(Guid factoryGuid)
        {
            IViewFactory factory;
            return ViewFactories.TryGetValue(factoryGuid, out factory) ? factory : null;
        }

        public IEditorViewFactory GetEditorViewFactory(Guid factoryGuid)
        {
            IModelessEditorViewFactory factory;
            return EditorViewFactories.TryGetValue(factoryGuid, out factory) ? factory : null;
        }

        public Guid[] GetEditorViewFactories(Type objectType, Type[] embeddedObjectTypes)
        {
            return EditorViewFactories.Where(f => f.Value.AcceptsObjectType(objectType, embeddedObjectTypes ?? new Type[0])).Select(f => f.Key).ToArray();
        }

        /// <summary>The first editor view factory that accepts the type, or Guid.Empty.</summary>
        public Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes)
        {
            return GetEditorViewFactories(objectType, embeddedObjectTypes).FirstOrDefault();
        }
    }
}
