/*
 * Keeps, for every SoftMenuType, a 16-bit mask stating in which applications that menu type is
 * valid, where bit i stands for the i-th application macro ordered by Id. The masks are expanded
 * lazily into BitArrays, and the string indexer turns one type's bits into MetaMacro rows whose
 * Enabled flags are wired back, so toggling a row rewrites the mask. IsValid reads one bit, but
 * only while EnableValidityMask is on; otherwise every type is valid everywhere. Deleting an
 * application shifts the higher bits of every mask down by one.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{867B4073-0FAE-407E-8C25-3B51F7940A8B}")]
    [StorageVersion("3.5.1.0", null, null)]
    public class SoftMenuValidity : GenericObject2, ISoftMenuValidity1, ISoftMenuValidity, INotifyPropertyChanged
    {
        #region Private Members
        private bool enableValidityMask;
        /// <summary>
        /// Mask per menu type; bit i (value 1 &lt;&lt; i) marks application i as valid, e.g. 0x0005
        /// enables applications 0 and 2.
        /// </summary>
        private Dictionary<SoftMenuType, ushort> validityMask = new Dictionary<SoftMenuType, ushort>();
        /// <summary>
        /// BitArray view of each mask, built once on first read and then kept in step by
        /// metaMacro_PropertyChanged and RecalculateAfterApplicationDeleted.
        /// </summary>
        private Dictionary<SoftMenuType, BitArray> bitArrayDictionary;
        /// <summary>
        /// Cached MetaMacro rows per menu type, filled by the indexer and cleared whenever a new
        /// macro list is set.
        /// </summary>
        private SerializableDictionary<SoftMenuType, List<MetaMacro>> validMacrosDictionary = new SerializableDictionary<SoftMenuType, List<MetaMacro>>();
        private List<IMacro> orderedMacros;
        #endregion

        #region Properties
        [DefaultSerialization("EnableValidityMask")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.1.0", null, null)]
        public bool EnableValidityMask
        {
            get { return enableValidityMask; }
            set
            {
                enableValidityMask = value;
                OnPropertyChanged("EnableValidityMask");
            }
        }

        [DefaultSerialization("ValidityMaskDictionary")]
        [DefaultDuplication(DuplicationMethod.DoNotDuplicate)]
        [StorageVersion("3.5.1.0", null, null)]
        [XmlIgnore]
        public Dictionary<SoftMenuType, ushort> ValidityMaskDictionary
        {
            get { return validityMask; }
            set
            {
                validityMask = value;
                OnPropertyChanged("ValidityMaskDictionary");
            }
        }

        public Dictionary<SoftMenuType, BitArray> BitArrayDictionary
        {
            get
            {
                // Types without a mask get 0 (valid nowhere) when masking is enabled, or 0xFFFF
                // (valid everywhere) when it is not; BitConverter yields two bytes, so each array
                // has 16 bits, with bit i matching 1 << i on little-endian platforms.
                if (bitArrayDictionary == null)
                {
                    bitArrayDictionary = new Dictionary<SoftMenuType, BitArray>();
                    foreach (string s in Enum.GetNames(typeof(SoftMenuType)))
                    {
                        SoftMenuType softMenuType = (SoftMenuType)Enum.Parse(typeof(SoftMenuType), s);
                        if (!ValidityMaskDictionary.ContainsKey(softMenuType))
                        {
                            if (EnableValidityMask)
                            {
                                ValidityMaskDictionary.Add(softMenuType, 0);
                            }
                            else
                            {
                                ValidityMaskDictionary.Add(softMenuType, ushort.MaxValue);
                            }
                        }

                        BitArray bitArray = new BitArray(BitConverter.GetBytes(ValidityMaskDictionary[softMenuType]));
                        bitArrayDictionary.Add(softMenuType, bitArray);
                    }

                }
                return bitArrayDictionary;
            }
        }

        public ObservableCollection<IMacro> ApplicationMacros
        {
            set
            {
                // Sorting by Id fixes which macro maps to which bit; clearing the cache makes the
                // indexer rebuild rows for the new list.
                this.orderedMacros = value.OrderBy(m => m.Id).ToList();
                validMacrosDictionary.Clear();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftMenuValidity"/> class.
        /// </summary>
        public SoftMenuValidity()
        {

        }

        public SoftMenuValidity(bool enableValidityMask, ObservableCollection<IMacro> macros, SoftMenuType softMenuEntryPoint, ushort validityMask)
        {
            this.enableValidityMask = enableValidityMask;
            // Set through the property so the macros get sorted; EnableValidityMask goes straight
            // to the field and raises no notification.
            this.ApplicationMacros = macros;
            InitializeValidityMask(softMenuEntryPoint, validityMask);
        }


        public List<MetaMacro> this[string s]
        {
            get
            {
                // The key is the enum member name, and Enum.Parse throws ArgumentException for an
                // unknown one. Rows are built once per type and row i reads bit i, so a
                // seventeenth macro makes BitArray.Get throw ArgumentOutOfRangeException.
                SoftMenuType selectedSoftMenuType = (SoftMenuType)Enum.Parse(typeof(SoftMenuType), s);
                if (!validMacrosDictionary.ContainsKey(selectedSoftMenuType))
                {
                    List<MetaMacro> metaMacros = new List<MetaMacro>();
                    for (int i = 0; i < orderedMacros.Count(); i++)
                    {
                        var metaMacro = new MetaMacro()
                        {
                            Name = orderedMacros[i].Name,
                            SoftMenuType = selectedSoftMenuType,
                            Enabled = BitArrayDictionary[selectedSoftMenuType].Get(i)
                        };
                        // The subscription lets each Enabled toggle write back into the mask.
                        metaMacro.PropertyChanged += metaMacro_PropertyChanged;
                        metaMacros.Add(metaMacro);
                    }
                    validMacrosDictionary.Add(selectedSoftMenuType, metaMacros);
                }
                return validMacrosDictionary[selectedSoftMenuType];
            }
        }
        #endregion

        #region OnEvent methods
        private void metaMacro_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Enabled")
            {
                // With masking disabled, a toggle changes only the MetaMacro and leaves the mask
                // as it is.
                if (EnableValidityMask)
                {
                    MetaMacro mm = sender as MetaMacro;
                    List<MetaMacro> metaMacros = validMacrosDictionary[mm.SoftMenuType];
                    // All rows of the type are copied back bit by bit, then the 16 bits are packed
                    // into two bytes and read as a ushort; e.g. rows 0 and 2 enabled give 0x0005.
                    for (int i = 0; i < metaMacros.Count(); i++)
                    {
                        BitArrayDictionary[mm.SoftMenuType].Set(i, metaMacros[i].Enabled);
                    }
                    byte[] resultBytes = new byte[2];
                    BitArrayDictionary[mm.SoftMenuType].CopyTo(resultBytes, 0);
                    ValidityMaskDictionary[mm.SoftMenuType] = BitConverter.ToUInt16(resultBytes, 0);

                    OnPropertyChanged("ValidityMaskDictionary");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Determines whether [is valid] [the specified soft menu type].
        /// </summary>
        /// <param name="softMenuType">Type of the soft menu.</param>
        /// <param name="applicationId">The application id.</param>
        /// <returns></returns>
        public bool IsValid(SoftMenuType softMenuType, int applicationId)
        {
            if (EnableValidityMask)
            {
                // Bit applicationId of the type's mask decides; an id outside 0–15 makes
                // BitArray.Get throw ArgumentOutOfRangeException.
                return BitArrayDictionary[softMenuType].Get(applicationId);
            }
            return true;

        }

        /// <summary>
        /// Recalculates the after application deleted.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        public void RecalculateAfterApplicationDeleted(int applicationId)
        {
            // Each type's bits are shifted and its ushort is rebuilt from them, so both views
            // agree afterwards.
            foreach (var bitArray in BitArrayDictionary)
            {
                ShiftBitsAfterDeletedAppId(applicationId, bitArray.Value);
                byte[] resultBytes = new byte[2];
                bitArray.Value.CopyTo(resultBytes, 0);
                ValidityMaskDictionary[bitArray.Key] = BitConverter.ToUInt16(resultBytes, 0);
            }
        }
        #endregion

        #region Private Methods
        private void InitializeValidityMask(SoftMenuType softMenuEntryPoint, ushort validityMask)
        {
            // Reflection over public static fields lists every enum member. With entry point NONE
            // every type starts at 0xFFFF; otherwise all start at 0 and only the entry point gets
            // the given mask. Add throws on keys already present, so this needs a fresh
            // dictionary.
            var value = softMenuEntryPoint == SoftMenuType.NONE ? 0xFFFF : 0x0000;
            Type type = typeof(SoftMenuType);
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo fi in fields)
            {
                SoftMenuType softMenuType = (SoftMenuType)fi.GetValue(null);
                ValidityMaskDictionary.Add(softMenuType, (ushort)value);
            }
            if (softMenuEntryPoint != SoftMenuType.NONE)
            {
                ValidityMaskDictionary[softMenuEntryPoint] = validityMask;
            }
        }

        private void ShiftBitsAfterDeletedAppId(int applicationId, BitArray bitArray)
        {
            // Each bit from applicationId upward takes the next higher bit and the top bit is
            // cleared, while lower bits stay; e.g. deleting application 1 from 0x000D (bits 0, 2,
            // 3) yields 0x0007 (bits 0, 1, 2).
            for (int i = applicationId; i < bitArray.Length; i++)
            {
                if (i < bitArray.Length - 1)
                {
                    bitArray[i] = bitArray[i + 1];
                }
                else
                {
                    bitArray[i] = false;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Row for one macro under one menu type, with notifications on Name and Enabled;
    /// SoftMenuValidity listens for Enabled to rewrite the mask.
    /// </summary>
    public class MetaMacro : INotifyPropertyChanged
    {
        private string name;
        private bool enabled;

        public SoftMenuType SoftMenuType { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
