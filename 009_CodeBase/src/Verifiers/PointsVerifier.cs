using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Verifies the number of points in the configuration.
    /// </summary>
    public static class PointsVerifier
    {
        /// <summary>
        /// Keyed by object GUID; each object keeps its own list of points. The static table is
        /// shared across callers with no locking.
        /// </summary>
        private static Dictionary<Guid, List<Point>> _pointsTable;

        private static int _projectHandle;

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This constructor is used to attach events.")]
        static PointsVerifier()
        {
            _pointsTable = new Dictionary<Guid, List<Point>>();
            // The static constructor subscribes once per app domain, so the table follows project
            // switches and object removals without callers asking.
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        /// <summary>
        /// Gets the number of the points in all cached objects.
        /// </summary>
        /// <returns>The number of points.</returns>
        public static int GetNumberOfPoints()
        {
            int points = 0;
            foreach (List<Point> pointList in _pointsTable.Values)
            {
                // Counts the sum of sizes, not the number of entries; two points of size 2 and 4
                // give 6.
                points += pointList.Sum(p => p.Size);
            }

            return points;
        }

        /// <summary>
        /// Adds a point of an object, replacing the one with the same index and binding type.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="point">The point to be added.</param>
        internal static void AddPoint(Guid objectGuid, Point point)
        {
            List<Point> pointList;
            if (!_pointsTable.ContainsKey(objectGuid))
            {
                pointList = new List<Point>();
                pointList.Add(point);
                _pointsTable.Add(objectGuid, pointList);
                return;
            }

            pointList = _pointsTable[objectGuid];
            // Matching on both index and binding type lets one object keep points of different
            // bindings at the same index.
            Point existingPoint = pointList.FirstOrDefault(p => p.Index == point.Index && p.BindingType == point.BindingType);
            // When nothing matches, existingPoint is null and Remove just returns false, so the
            // point is simply appended.
            pointList.Remove(existingPoint);
            pointList.Add(point);
        }

        /// <summary>
        /// Removes all points of an object that belong to the given binding type.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="bindingType">The binding type.</param>
        internal static void ClearPoints(Guid objectGuid, Type bindingType)
        {
            if (_pointsTable.ContainsKey(objectGuid))
            {
                _pointsTable[objectGuid].RemoveAll(p => p.BindingType == bindingType);
            }
        }

        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A null new project leaves the old table in place; only a real switch starts a fresh
            // count.
            if (newProject != null)
            {
                _pointsTable = new Dictionary<Guid, List<Point>>();
                _projectHandle = newProject.Handle;
            }
        }

        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Drops every point of a removed object so the total no longer counts it.
            if (_pointsTable.ContainsKey(e.MetaObject.ObjectGuid))
            {
                _pointsTable.Remove(e.MetaObject.ObjectGuid);
            }
        }
    }
}
