/*
 * Holds the ordered list of generator instances that make up a pipeline. Serialization and
 * duplication go through the private ArrayList property, which hands out a copy and rebuilds a
 * typed list when set. Callers only read through Generators.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Applications;
using PELTELOR.ElreVia.Core.Messages;

using PELTELOR.ElreVia.Composer;


namespace PELTELOR.ElreVia.Composer
{
    [TypeGuid("{35F4FB95-C6DB-4bf1-9659-46F467846B6C}")]
    [StorageVersion("3.5.0.0")]
    internal class GeneratorPipeline : GenericObject2, IGeneratorPipeline
    {
        List<IGeneratorInst> m_generators;

        public GeneratorPipeline()
        {
            m_generators = new List<IGeneratorInst>();
        }

        public GeneratorPipeline(IEnumerable<IGeneratorInst> gis)
        {
            m_generators = ListH.Create<IGeneratorInst>(gis);
        }

        [DefaultSerialization("GeneratorInstances")]
        [DefaultDuplication(DuplicationMethod.CopyObject)]
        [StorageVersion("3.5.0.0")]
        private ArrayList _Generators
        {
            get
            {
                // A new ArrayList is returned on each read, so changes made to it never reach
                // m_generators.
                return new ArrayList(m_generators);
            }
            set
            {
                // Replaces the whole list and casts each element to IGeneratorInst.
                m_generators = ListH.Create<IGeneratorInst>(Fun.Cast<IGeneratorInst>(value));
            }
        }

        #region IGeneratorPipeline Members
        
        public IList<IGeneratorInst> Generators
        {
            // The read-only wrapper blocks adding or removing, but it wraps the list current at
            // call time, so it does not follow a later replacement by the _Generators setter.
            get { return this.m_generators.AsReadOnly(); }
        }
        #endregion
    }
}
