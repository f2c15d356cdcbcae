// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEditor
    {
        System.Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        void Save(bool arg0);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead();

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify();

        void Reload();

        void SetObject(int nProjectHandle, System.Guid objectGuid);
        PELTELOR.ElreVia.Core.Objects.IDeviceParameterSetProvider DeviceParameterSetProvider { get; }

        System.Collections.ObjectModel.ObservableCollection<object> SoftParameterUnitSelectors { get; }

        System.Collections.ObjectModel.ObservableCollection<object> SoftParameterEnums { get; }

        object HostDevice { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        void UpdateSoftParameter(object softParameterToUpdate, long originalTag);

        void CheckValuePointerTypeForSoftParameter(object softParameter, bool setDefault = true);

        void AddSoftParameter(object softParameterToCreate, bool addToDeviceParameters = true);

        bool EditGVL(PELTELOR.ElreVia.Core.LanguageModel.TypeClass fB_STRUCT, ref string name);

        void BrowseToGVForSoftParameter(object softParameter);

        object GotoSoftParameterEnumPage();

        void SetParameterDefault(object selectedParameter);

        void AddParameterMultiParameter(object parentSoftParameter, int index);

        void AddParameterAlias(object parentSoftParameter);

        System.Collections.Generic.List<long> AvailableTags(long tag);

        void UpdateSoftParameterUnitSelector(object softParameterUnitSelector);

        void CheckUnitSelector(object selectedSoftParameterUnitSelector);

        string BrowseToGV(System.Collections.Generic.List<PELTELOR.ElreVia.Core.LanguageModel.TypeClass> filterTypes);

        object NewSoftParameterUnitSelector(string name = null);

        void RemoveSoftParameterUnitSelector(object softParameterUnitSelectorToRemove);

        object CreateExampleTemperatureSelector();

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider GetTaskConfigObjectToRead();
    }
}
