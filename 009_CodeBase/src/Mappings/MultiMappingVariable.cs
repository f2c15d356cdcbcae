namespace CodeBase.Mappings
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Represent a multi mapping.
	/// </summary>
	public class MultiMappingVariable
	{
		/// <summary>
		/// list of variables.
		/// </summary>
		private List<string> _variables;

		/// <summary>
		/// list of access names.
		/// </summary>
		private List<string> _accessNames;

		/// <summary>
		/// list of <see cref="MappingVariable"/>
		/// </summary>
		private List<MappingVariable> _mappingVariables;

		/// <summary>
		/// it gets a value indicating whether is possible to reload properties.
		/// </summary>
		private bool _isReloadProperties;

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiMappingVariable"/> class.
		/// </summary>
		public MultiMappingVariable()
		{
			_variables = new List<string>();
			_accessNames = new List<string>();
			_mappingVariables = new List<MappingVariable>();
			_isReloadProperties = true;
		}

		/// <summary>
		/// Gets meta object.
		/// </summary>
		public IMetaObject MetaObject
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the variable collection list.
		/// </summary>
		public IEnumerable<string> Variables
		{
			get
			{
				return _variables;
			}

			set
			{
				// Clearing before copying allows a null value, which leaves the list empty.
				_variables.Clear();

				if (value != null)
				{
					foreach (var item in value)
					{
						_variables.Add(item);
					}
				}

				// While reloading is suspended, only the raw list is stored and MappingVariables
				// keeps its previous contents.
				if (_isReloadProperties)
				{
					// MappingVariablesBinding -> DataSet scenario.
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the access name collection list.
		/// </summary>
		public IEnumerable<string> AccessNames
		{
			get
			{
				return _accessNames;
			}

			set
			{
				_accessNames.Clear();
				// A null value throws here, unlike the Variables setter.
				foreach (var item in value)
				{
					_accessNames.Add(item);
				}
			}
		}

		/// <summary>
		/// Gets the list of <see cref="MappingVariable"/>.
		/// </summary>
		public IEnumerable<MappingVariable> MappingVariables
		{
			get
			{
				return _mappingVariables;
			}
		}

		/// <summary>
		/// Set meta stub object
		/// </summary>
		/// <param name="metaObject">List that will have its content copied.</param>
		public void SetMetaObject(IMetaObject metaObject)
		{
			this.MetaObject = metaObject;
		}

		/// <summary>
		/// Suspend Reload properties by changing status.
		/// </summary>
		public void SuspendPropertyReload()
		{
			_isReloadProperties = false;
		}

		/// <summary>
		/// Resume Reload properties by changing status.
		/// </summary>
		public void ResumePropertyReload()
		{
			_isReloadProperties = true;
		}

		/// <summary>
		/// Update mapping elements.
		/// </summary>
		private void Update()
		{
			List<string> temporaryVariables = new List<string>();
			List<string> temporaryAccessName = new List<string>();

			_mappingVariables.Clear();

			foreach (var variable in _variables)
			{
				// Empty entries are dropped, so after an update both lists hold only non-empty
				// names.
				if (!string.IsNullOrEmpty(variable))
				{
					// The meta object is set before the name so the access name is derived with
					// the owner in place.
					MappingVariable mappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
					mappingVariable.SetMetaObject(this.MetaObject);

					mappingVariable.VariableName = variable;

					temporaryVariables.Add(variable);
					temporaryAccessName.Add(mappingVariable.AccessName);
					_mappingVariables.Add(mappingVariable);
				}
			}

			// The lists are replaced rather than edited, keeping Variables, AccessNames and
			// MappingVariables index-aligned.
			_variables = temporaryVariables;
			_accessNames = temporaryAccessName;
		}
	}
}
