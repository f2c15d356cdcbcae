namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
    /// <summary>
    /// The tables of the GSDML database: the imported GSDML files, their access points, modules,
    /// submodules, parameters, value lists and texts, and the device descriptions that were
    /// converted from them (as <see cref="ImportDAO"/>, <see cref="DevdescDAO"/> and
    /// <see cref="PNDeviceUpdate"/> write and read them).
    /// </summary>
    internal static class DB
    {
        internal const string schema =
            "create table gsdml (gsdmlID integer primary key autoincrement, vendorID integer, deviceID integer, filename text, fileDate datetime);" +
            "create table dap (gsdmlID integer, dapID text, moduleIdentNr integer);" +
            "create table module (gsdmlID integer, moduleID text, moduleIdentNr integer);" +
            "create table submodule (gsdmlID integer, submoduleID text, submoduleIdentNr integer);" +
            "create table module_submodule (gsdmlID integer, moduleID text, submoduleID text, subslot integer);" +
            "create table dap_submodule (gsdmlID integer, dapID text, submoduleID text, subslot integer);" +
            "create table dap_useableModule (gsdmlID integer, dapID text, moduleID text, AllowedInSubslots text, UsedInSubslots text, FixedInSubslots text);" +
            "create table module_useableSubmodule (gsdmlID integer, moduleID text, submoduleID text, AllowedInSubslots text, UsedInSubslots text, FixedInSubslots text);" +
            "create table parameter (gsdmlID integer, submoduleID text, paramIndex integer, transferSequence integer, length integer);" +
            "create table parameterRef (gsdmlID integer, submoduleID text, paramIndex integer, refNr integer, bitOffset integer, byteOffset integer, bitLength integer, defaultValue text, allowedValues text, valueItemID text);" +
            "create table valueItem (gsdmlID integer, valueItemID text, helpTextID text);" +
            "create table valueItemAssignment (gsdmlID integer, valueItemID text, content text, textID text);" +
            "create table externalText (gsdmlID integer, lang text, textID text, text text);" +
            "create table devdesc (devdescID text, deviceVersion text, gsdmlID integer, dapID text);";
    }
}
