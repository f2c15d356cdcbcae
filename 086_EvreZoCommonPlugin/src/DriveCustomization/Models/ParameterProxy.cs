/*
 * Holds a parameter entry with an id, name, type and value preview, stored through the framework's
 * serialization attributes and raising change notifications so bound views can refresh. Each
 * setter raises PropertyChanged for its own property. Id and Name also raise it for TagAndName,
 * which has no backing field and is computed on every read.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{E866515B-6295-4A4E-8E6D-62A0A1F2EADA}")]
    [PELTELOR.ElreVia.Core.StorageVersion("3.5.1.0")]
    public class ParameterProxy : GenericObject2, EvreZo.Common.SoftParameters.IParameterProxy1, EvreZo.Common.SoftParameters.IParameterProxy, INotifyPropertyChanged
    {
        private Int64 id;
        [DefaultSerialization("Id"), DefaultDuplication(DuplicationMethod.None)]
        [PELTELOR.ElreVia.Core.StorageVersion("3.5.1.0")]
        public Int64 Id { get { return id; } set { id = value; this.OnPropertyChanged("Id"); this.OnPropertyChanged("TagAndName");} }

        private string name;
        [DefaultSerialization("Name"), DefaultDuplication(DuplicationMethod.None)]
        [PELTELOR.ElreVia.Core.StorageVersion("3.5.1.0")]
        public string Name { get { return name; } set { name = value; this.OnPropertyChanged("Name"); this.OnPropertyChanged("TagAndName"); } }

        private string type;
        [DefaultSerialization("Type"), DefaultDuplication(DuplicationMethod.None)]
        [PELTELOR.ElreVia.Core.StorageVersion("3.5.1.0")]
        public string Type { get { return type; } set { type = value; this.OnPropertyChanged("Type"); } }

        private string valuePreview;
        [DefaultSerialization("ValuePreview"), DefaultDuplication(DuplicationMethod.None)]
        [PELTELOR.ElreVia.Core.StorageVersion("3.5.1.0")]
        public string ValuePreview { get { return valuePreview; } set { valuePreview = value; this.OnPropertyChanged("ValuePreview"); } }



        /// <summary>
        /// Left-pads the id with zeros to at least four characters, so Id 42 and Name "Speed" give
        /// "0042 Speed". Longer ids are kept whole.
        /// </summary>
        public string TagAndName { get { return string.Format("{0} {1}", this.Id.ToString().PadLeft(4, '0'), this.Name); } }

        #region Construction

        public ParameterProxy()
            :base()
        { 
        }

        /// <summary>
        /// The preview is a fixed placeholder followed by the unit, not a real value: unit "rpm"
        /// gives "XXXXX rpm". The assignments go through the setters, but no handler can be
        /// attached yet, so nothing is notified.
        /// </summary>
        public ParameterProxy(Int64 parameterTag, string name, string unit, string parameterType)
            : this()
        {
            this.Id = parameterTag;
            this.Name = name;
            this.ValuePreview = "XXXXX " + unit;
            this.Type = parameterType;
        }

        #endregion




        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Exceptions from subscribers are swallowed, so a failing handler never breaks a
            // setter. Handlers after the failing one in the invocation list are not called.
            try
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            catch
            {

            }
        }

        #endregion


    }

}
