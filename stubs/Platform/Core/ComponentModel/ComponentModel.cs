// Stand-in for the platform's component model: fills the [Inject*] members of an object (each part's
// DependencyBag) with providers that the component manager serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public partial class ComponentModel
    {
        static readonly ComponentModel s_singleton = new ComponentModel();

        public static ComponentModel Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>
        /// Sets every property and field of the type that carries an Inject attribute, then calls
        /// InjectionComplete on an IDependencyInjectable target.
        /// </summary>
        public void InjectDependencies(object target, Type type)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(flags | BindingFlags.DeclaredOnly))
                {
                    object value = CreateInjection(property, property.PropertyType);
                    if (value != null)
                        property.SetValue(property.GetSetMethod(true).IsStatic ? null : target, value, null);
                }
                foreach (FieldInfo field in t.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    object value = CreateInjection(field, field.FieldType);
                    if (value != null)
                        field.SetValue(field.IsStatic ? null : target, value);
                }
            }
            IDependencyInjectable injectable = target as IDependencyInjectable;
            if (injectable != null)
                injectable.InjectionComplete();
        }

        object CreateInjection(MemberInfo member, Type memberType)
        {
            ComponentManager manager = ComponentManager.Singleton;
            foreach (System.Attribute attribute in member.GetCustomAttributes(true))
            {
                InjectSpecificInstanceAttribute specific = attribute as InjectSpecificInstanceAttribute;
                if (specific != null)
                {
                    Guid guid = specific.TypeGuid;
                    return CreateProvider(memberType, elementType => manager.CreateSpecificOrNull(guid, specific.Shared), specific.Shared, guid);
                }
                if (attribute is InjectSingleInstanceAttribute)
                {
                    bool shared = ((InjectSingleInstanceAttribute)attribute).Shared;
                    Type wanted = memberType.GetGenericArguments()[0];
                    return CreateProvider(memberType, elementType => manager.CreateSingle(wanted, shared), shared, manager.FindTypeGuid(wanted));
                }
                if (attribute is InjectMultipleInstancesAttribute)
                {
                    Type wanted = memberType.GetGenericArguments()[0];
                    Type provider = typeof(MultipleInstancesProvider<>).MakeGenericType(wanted);
                    return Activator.CreateInstance(provider, new object[] { ((InjectMultipleInstancesAttribute)attribute).Shared });
                }
                if (attribute is InjectAnyInstanceAttribute)
                    return Activator.CreateInstance(typeof(AnyInstanceProvider<>).MakeGenericType(memberType.GetGenericArguments()[0]));
                if (attribute is InjectFrameFormAttribute)
                    return new FrameFormProxy();
                if (attribute is InjectActiveProfileAttribute)
                    return new ProfileInformation();
                InjectSpecificTypeInformationAttribute typeInformation = attribute as InjectSpecificTypeInformationAttribute;
                if (typeInformation != null)
                    return new SpecificTypeInformation(manager.GetPlugInType(typeInformation.TypeGuid, false));
                if (attribute is InjectAnyTypeInformationAttribute)
                    return new AnyTypeInformation();
            }
            return null;
        }

        static object CreateProvider(Type memberType, Func<Type, object> create, bool shared, Guid typeGuid)
        {
            Type wanted = memberType.IsGenericType ? memberType.GetGenericArguments()[0] : typeof(object);
            Type provider = typeof(SingleInstanceProvider<>).MakeGenericType(wanted);
            return Activator.CreateInstance(provider, create, shared, typeGuid);
        }

        class SingleInstanceProvider<T> : ISharedSingleInstanceProvider<T>, ISingleInstanceProvider<T>
        {
            readonly Func<Type, object> _create;
            readonly bool _bShared;
            readonly Guid _typeGuid;
            object _value;
            bool _bCreated;

            public SingleInstanceProvider(Func<Type, object> create, bool bShared, Guid typeGuid)
            {
                _create = create;
                _bShared = bShared;
                _typeGuid = typeGuid;
            }

            public Guid TypeGuid
            {
                get { return _typeGuid; }
            }

            public T Value
            {
                get
                {
                    if (!_bCreated)
                    {
                        _value = _create(typeof(T));
                        _bCreated = _value != null;
                    }
                    return (T)_value;
                }
            }

            public T Create()
            {
                return _bShared ? Value : (T)_create(typeof(T));
            }
        }

        class MultipleInstancesProvider<T> : ISharedMultipleInstancesProvider<T>, IMultipleInstancesProvider<T>
        {
            readonly bool _bShared;
            List<T> _values;

            public MultipleInstancesProvider(bool bShared)
            {
                _bShared = bShared;
            }

            public IEnumerable<T> Value
            {
                get { return _values ?? (_values = Create().ToList()); }
            }

            /// <summary>
            /// One instance of each plug-in type that implements T; a type whose instance cannot be
            /// created here (it needs a plug-in that is not loaded) is left out.
            /// </summary>
            public IEnumerable<T> Create()
            {
                return ComponentManager.Singleton.CreateAllCreatable(typeof(T)).Cast<T>().ToList();
            }

            public T CreateFirst()
            {
                return Create().FirstOrDefault();
            }
        }

        class AnyInstanceProvider<T> : IAnyInstanceProvider<T>
        {
            public T Create(Guid typeGuid)
            {
                return (T)ComponentManager.Singleton.CreateInstance(typeGuid);
            }

            public T TryCreate(Guid typeGuid)
            {
                object instance = ComponentManager.Singleton.CreateInstanceOrNull(typeGuid);
                return instance is T ? (T)instance : default(T);
            }
        }

        class FrameFormProxy : IWinFormWrapperProxy
        {
            public Views.IWinFormWrapper FrameForm
            {
                get
                {
                    IEngine engine = SystemInstances.Engine;
                    return engine == null || engine.Frame == null ? null : engine.Frame.Form as Views.IWinFormWrapper;
                }
            }
        }

        class ProfileInformation : IProfileInformation
        {
            public Profile Profile
            {
                get { return ComponentManager.Singleton.ActiveProfile as Profile; }
            }

            public string ProfileName
            {
                get { return ComponentManager.Singleton.ActiveProfileName; }
            }
        }

        class SpecificTypeInformation : ISpecificTypeInformation
        {
            public SpecificTypeInformation(Type type)
            {
                Type = type;
            }

            public Type Type { get; private set; }
        }

        class AnyTypeInformation : IAnyTypeInformation
        {
            public TypeInformation GetTypeInformation(Guid typeGuid)
            {
                Type type = ComponentManager.Singleton.GetPlugInType(typeGuid, false);
                if (type == null)
                    return null;
                SystemInterfaceAttribute system = (SystemInterfaceAttribute)System.Attribute.GetCustomAttribute(type, typeof(SystemInterfaceAttribute), false);
                return new TypeInformation(typeGuid, type.FullName, system == null ? null : system.Interface,
                    type.GetInterfaces().Select(i => i.FullName).ToArray(), PlugInReader.NameOf(type.Assembly));
            }

            /// <summary>The class with the type guid, or null.</summary>
            public Type GetType(Guid typeGuid)
            {
                return ComponentManager.Singleton.GetPlugInType(typeGuid, false);
            }
        }
    }
}
