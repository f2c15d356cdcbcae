/*
 * Keeps the ordered list of generator instances that makes up a pipeline, handing it out read-only
 * while a private ArrayList property gives the serialization and duplication attributes an untyped
 * view to read and replace.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.Composer
{
    // -------------------------------------------------------
    [TypeGuid("{35F4FB95-C6DB-4bf1-9659-46F467846B6C}")]
    [StorageVersion("3.5.0.0")]
    internal class GeneratorPipeline : GenericObject2, IGeneratorPipeline
    {
        private List<IGeneratorInst> m_generators;

        // -------------------------------------------------------
        [StorageVersion("3.5.0.0")]
        [DefaultSerializationAttribute("GeneratorInstances")]
        [DefaultDuplicationAttribute(DuplicationMethod.Object)]
        private ArrayList _Generators 
        { 
            // Each read returns a new ArrayList copy, so changes to it never reach m_generators;
            // restoring goes through the setter, which replaces the whole list.
            get { return new ArrayList(m_generators); }
            set { m_generators = ListH.Create<IGeneratorInst>(Fun.Cast<IGeneratorInst>(value)); }
        }

        // -------------------------------------------------------
        public GeneratorPipeline()
        {
            m_generators = new List<IGeneratorInst>();
        }

        // -------------------------------------------------------
        public GeneratorPipeline(IEnumerable<IGeneratorInst> gis)
        {
            m_generators = ListH.Create<IGeneratorInst>(gis);
        }

        // -------------------------------------------------------
        public IList<IGeneratorInst> Generators
        {
            get 
            {
                // AsReadOnly wraps the current list without copying it, so callers cannot add or
                // remove generators through this property.
                return m_generators.AsReadOnly();
            }
        }
    }
}
