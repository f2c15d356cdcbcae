/*
 * Adds parameters and parameter sections to a builder, either straight into the builder's element
 * or inside a single wrapper node named after the parameter set. The wrapper is created lazily on
 * the first insertion and placed through the builder's InsertChild, so its position follows the
 * owner's slot order. Later items are appended to the wrapper. Parameter ids and section names
 * must each be unique within one helper instance.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class AddParameterHelper : HelperBase,	IBuilderAddParameter
	{
		public AddParameterHelper(BuilderBase builder, string stParameterSet ) : base( builder ) 
		{
			this._stParameterSet = stParameterSet;
            this._paramIds = new LSortedList<int, object>();
            this._paramSecs = new LSortedList<string, object>();
		}

		#region fields

		private string _stParameterSet;

		private LSortedList<int,object> _paramIds;
        private LSortedList<string, object> _paramSecs;

		private NodeBuilder _xmlParameterSet;
		private NodeBuilder _xmlSuccessor;

		#endregion

		#region methods

		private void InsertParameter( NodeBuilder xmlParameter )
		{
			// With a null or empty set name there is no wrapper, and each parameter or section
			// goes through the builder's InsertChild on its own.
			if ( this._stParameterSet == null || this._stParameterSet == "" )
			{
				this._builder.InsertChild( xmlParameter );
			}
			else
			{
				if ( this._xmlParameterSet == null )
				{
					this._xmlParameterSet = new NodeBuilder( this._stParameterSet );
					this._builder.InsertChild( this._xmlParameterSet );
				}
				this._xmlParameterSet.AppendChild( xmlParameter );
			}
		}
		#endregion

		#region properties

		public virtual NodeBuilder ParameterSuccessor 
		{
			set { this._xmlSuccessor = value;}
		}

        #endregion

        #region IBuilderAddParameterSet Members

        /// <summary>
        /// Checks run in this order: id uniqueness, null name, type syntax. The id is registered
        /// only after the node has been inserted, so if building the parameter throws, the id stays
        /// free.
        /// </summary>
        public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
        {
            if (this._paramIds.ContainsKey(nParameterId) == true)
            {
                throw new ApplicationException("nParameterId has to be unique according Parameterset");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (this._context.IsTypeSyntaxOk(stType) == false)
            {
                throw new ApplicationException("stType is not a correct Type");
            }

            ParameterBuilder builder = new ParameterBuilder(this._context, nParameterId, stType, name, defaultValueType);
            InsertParameter(builder.Value);
            this._paramIds.Add(nParameterId, null);
            return builder;
        }

        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // The section name is read through a cast, so name must be a StringRefBuilder. Section
            // names and parameter ids are kept in separate lists and never clash with each other.
            string stValue = ((StringRefBuilder)name).Name;
            if (this._paramSecs.ContainsKey(stValue) == true)
            {
                throw new ApplicationException("name has to be unique according all ParameterSections");
            }

			ParameterSectionBuilder builder = new ParameterSectionBuilder(this._context, name);
			InsertParameter(builder.Value);
            this._paramSecs.Add(stValue, null);
			return builder;
        }

        #endregion
    }
}
