/*
 * Lets the editor framework open trace objects. It accepts any object type that implements
 * ITraceObject, creates a new TraceEditor for each request, and supplies the display name,
 * description and icons from resources.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Trace
{
    [TypeGuid("{591287C5-97F7-4387-8FB8-40F36EFD07CC}")]
    public class TraceFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // IsAssignableFrom matches ITraceObject itself and any type that implements it;
            // embedded object types are ignored.
            return typeof(TraceObject.ITraceObject).IsAssignableFrom(objectType);
        }

        public IEditorView Create(IMetaObjectStub mos)
        {
            // The stub argument is not read, so this returns the same kind of fresh editor as the
            // parameterless overload.
            return new TraceEditor();
        }

        public IEditorView Create()
        {
            return new TraceEditor();
        }

        public string Description
        {
            get { return Strings.TraceDescription; }
        }

        public string Name
        {
            get { return Strings.Trace; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // GetType() is passed, so a subclass would supply its own type for the icon lookup.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Trace.Resources.TraceLarge.ico"); }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Trace.Resources.TraceSmall.ico"); }
        }
        #endregion
    }
}
