/*
 * Holds the result of updating frame parameters as a three-level read-only hierarchy: the
 * visualizations to change, the frame elements inside each one, and the visualization instances
 * inside each frame that receive a new visualization node. Every level's constructor rejects a
 * null or empty array, so a result that exists always reaches down to at least one instance.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersResultInformation
    {
        /// <summary>
        /// Identifies one visualization by project handle and object guid, together with the frames
        /// inside it that must be updated.
        /// </summary>
        internal class VisuToChange
        {
            private int _projectHandle;
            private Guid _gdObject;

            private FrameToChange[] _frames;

            public VisuToChange(int projHandle ,Guid gdVisu, FrameToChange[] framesToChange)
            {
                if (framesToChange == null)
                    throw new ArgumentNullException("framesToChange");

                // Empty arrays are refused here, as at each level, so callers must leave out
                // visualizations that have nothing to update instead of passing them in.
                if (framesToChange.Length == 0)
                    throw new InvalidOperationException("there must be a frame to change");

                _frames = framesToChange;
                _projectHandle = projHandle;
                _gdObject = gdVisu;
            }

            public int ProjectHandle
            {
                get { return _projectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return _gdObject; }
            }

            public FrameToChange[] FramesToChange
            {
                get { return _frames; }
            }
        }

        /// <summary>
        /// One frame element, identified by its element guid, and the visualization instances in it
        /// that are to be replaced.
        /// </summary>
        internal class FrameToChange
        {
            private VisuInstanceInfo[] _instancesToUpdate;
            private Guid _gdElemId;

            
            public FrameToChange(Guid gdElem, VisuInstanceInfo[] instancesToUpdate)
            {
                if (instancesToUpdate == null)
                    throw new ArgumentNullException("instancesToUpdate");

                if (instancesToUpdate.Length == 0)
                    throw new InvalidOperationException("there must be visualizationnodes to update");

                _gdElemId = gdElem;
                _instancesToUpdate = instancesToUpdate;

            }

            public VisuInstanceInfo[] VisuInstancesToUpdate
            {
                get { return _instancesToUpdate; }
            }

            public Guid ElementIdentification
            {
                get { return _gdElemId; }
            }
        }

        /// <summary>
        /// Pairs the new visualization node with the instance's position in the frame; the index is
        /// stored as given, with no range check.
        /// </summary>
        internal class VisuInstanceInfo
        {
            private IVisualizationNode2 _newVisNode;
            private int _iInstNrInFrame;

            public VisuInstanceInfo(IVisualizationNode2 newVisNode, int iIndex)
            {
                if (newVisNode == null)
                    throw new ArgumentNullException("newVisNode");

                _newVisNode = newVisNode;
                _iInstNrInFrame = iIndex;
            }

            public IVisualizationNode2 VisuInstanceNode
            {
                get { return _newVisNode; }
            }

            public int InstanceIndex
            {
                get { return _iInstNrInFrame; }
            }
        }

        private VisuToChange[] _visusToChange;

        /// <summary>
        /// Only code inside the assembly can create this; the array reference is kept as is, so
        /// later changes the caller makes to that array show through VisusToChange.
        /// </summary>
        internal UpdateFrameParametersResultInformation(VisuToChange[] visusToChange)
        {
            if (visusToChange == null)
                throw new ArgumentNullException("visusToChange");

            if (visusToChange.Length == 0)
                throw new InvalidOperationException("there must be at least a visualization to change");
            
            _visusToChange = visusToChange;

        }

        internal VisuToChange[] VisusToChange
        {
            get { return _visusToChange; }
        }
    }
}
