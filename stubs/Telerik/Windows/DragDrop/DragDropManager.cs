// Stand-in for Telerik.Windows.DragDrop.DragDropManager (Telerik's drag and drop): the handlers of
// the drags of an element, kept per element.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public static class DragDropManager
    {
        static readonly ConditionalWeakTable<DependencyObject, List<Delegate>> s_handlers = new ConditionalWeakTable<DependencyObject, List<Delegate>>();

        /// <summary>
        /// Handlers are only kept here and never invoked, and handledEventsToo is ignored;
        /// Telerik's DragDropManager adds them as routed event handlers that drags raise.
        /// </summary>
        static void Add(DependencyObject element, Delegate handler)
        {
            s_handlers.GetOrCreateValue(element).Add(handler);
        }

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler)
        {
            Add(element, handler);
        }

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler, bool handledEventsToo)
        {
            Add(element, handler);
        }

        public static void AddDropHandler(DependencyObject element, DragEventHandler handler)
        {
            Add(element, handler);
        }

        public static void AddDragOverHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo)
        {
            Add(element, handler);
        }

        public static void AddDragDropCompletedHandler(DependencyObject element, DragDropCompletedEventHandler handler, bool handledEventsToo)
        {
            Add(element, handler);
        }
    }
}
