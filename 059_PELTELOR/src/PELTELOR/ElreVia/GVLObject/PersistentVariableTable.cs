/*
 * Holds persistent variables grouped by a Guid key, in a form the serializer can store. At runtime
 * the table is a dictionary from Guid to a list of PersVariable. The private SaveGuids property
 * flattens that dictionary into an array of MyGuidPerser records when writing. Each record pairs
 * one key with an array of its variables. On reading, SaveGuids rebuilds a fresh dictionary from
 * those records. PersistentVariables exposes the live dictionary directly, and it stays null until
 * that property or deserialization assigns it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    //Problem dabei die Guids von den Applicationobjekten
    //um einen IGenericObjektReference zu verwenden, müssen alle Objekte projekt-namespace registriert sein.
    //Es ist aber auch ungünstig alle Objekte registrieren zu müssen, wann immer neue Persvariablen beantragt werden.
    [TypeGuidAttribute("{385BFEB1-7825-4545-BF5C-CA8E6D2574F4}")]
    [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
    class MyGuidPerser : GenericObject2
    {
        /// <summary>
        /// Used by serialization only!!
        /// </summary>
        public MyGuidPerser()
        { }

        /// <summary>
        /// Dictionary key of the group this record carries.
        /// </summary>
        [DefaultSerialization("guid")]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CallDuplicate)]
        internal Guid _guid;
        /// <summary>
        /// Variables stored under _guid, held as an array so the pair can be serialized as one
        /// object.
        /// </summary>
        [DefaultSerialization("perser")]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CallDuplicate)]
        internal PersVariable[] _perser;
    }

    [TypeGuidAttribute("{280F6A39-C30C-4D56-AC66-256087FA69B8}")]
    [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
    public class PersistentVariableTable : GenericObject2
    {
        /// <summary>
        /// Has no serialization attribute, so it is persisted only through SaveGuids.
        /// </summary>
        private LDictionary<Guid, LList<PersVariable>> _dicPersistentVariables;

        [DefaultSerialization("guidarray")]
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.CallDuplicate)]
        private MyGuidPerser[] SaveGuids
        {
            get
            {
                MyGuidPerser[] returnvalue = new MyGuidPerser[this._dicPersistentVariables.Keys.Count];
                Guid[] keys = new Guid[this._dicPersistentVariables.Keys.Count];
                // Keys are copied into an array so each index i maps one key to one slot of
                // returnvalue.
                this._dicPersistentVariables.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++ )
                {
                    Guid key = keys[i];
                    MyGuidPerser parse = new MyGuidPerser();
                    parse._guid = key;
                    // ToArray takes the list's current elements, so the record does not change if
                    // the list is edited later.
                    parse._perser = this._dicPersistentVariables[key].ToArray();
                    returnvalue[i] = parse;
                }
                return returnvalue;
            }
            set
            {
                // Any previous contents are dropped, so the loaded records fully replace the
                // table.
                this._dicPersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
                foreach (MyGuidPerser perser in value)
                {
                    LList<PersVariable> list = new LList<PersVariable>();
                    // Each record's array is copied into a new list, which later edits can grow.
                    list.AddRange(perser._perser);
                    this._dicPersistentVariables.Add(perser._guid, list);
                }
            }
        }

        /// <summary>
        /// Used by serialization only!!
        /// </summary>
        public PersistentVariableTable()
        { }

        public LDictionary<Guid, LList<PersVariable>> PersistentVariables
        {
            get { return this._dicPersistentVariables; }
            set { this._dicPersistentVariables = value; }
        }
    }
}
