// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEditor
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        void Save(bool arg0);

        IMetaObject GetObjectToRead();

        IMetaObject GetObjectToModify();

        void Reload();

        void SetObject(int nProjectHandle, Guid objectGuid);
        IDeviceParameterSetProvider DeviceParameterSetProvider { get; }

        ObservableCollection<object> SoftParameterUnitSelectors { get; }

        ObservableCollection<object> SoftParameterEnums { get; }

        object HostDevice { get; }

        IMetaObject MetaObject { get; }

        void UpdateSoftParameter(object softParameterToUpdate, long originalTag);

        void CheckValuePointerTypeForSoftParameter(object softParameter, bool setDefault = true);

        void AddSoftParameter(object softParameterToCreate, bool addToDeviceParameters = true);

        bool EditGVL(TypeClass fB_STRUCT, ref string name);

        void BrowseToGVForSoftParameter(object softParameter);

        object GotoSoftParameterEnumPage();

        void SetParameterDefault(object selectedParameter);

        void AddParameterMultiParameter(object parentSoftParameter, int index);

        void AddParameterAlias(object parentSoftParameter);

        List<long> AvailableTags(long tag);

        void UpdateSoftParameterUnitSelector(object softParameterUnitSelector);

        void CheckUnitSelector(object selectedSoftParameterUnitSelector);

        string BrowseToGV(List<TypeClass> filterTypes);

        object NewSoftParameterUnitSelector(string name = null);

        void RemoveSoftParameterUnitSelector(object softParameterUnitSelectorToRemove);

        object CreateExampleTemperatureSelector();

        ILanguageModelProvider GetTaskConfigObjectToRead();
    }
}
