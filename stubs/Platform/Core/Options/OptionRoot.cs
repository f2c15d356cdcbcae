// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public enum OptionRoot
    {
        User,
        Project,

        /// <summary>The user's options of the software (the visual element repository's sources): the same root as User.</summary>
        SOFTWARE_User = User,

        /// <summary>The user's options of the primary project: the same root as UserProject.</summary>
        ProjectUser = UserProject,

        // The members below keep the values they had before the two above became other names.
        Implementation = 4,
        Global,
        HKCU,
        UserProject,

        /// <summary>The user's options of the plug-ins: the same root as User.</summary>
        PluginUser = User,
        CommonAppData,
        ActiveProject,
        NoUser = Machine,
        UserNoUser = User,
        Application,
        DEZENTRAL,
        UserDefined,
        CurrentProject,
        CurrentWorkspace,
        UserRoot,
        LocalMachine,

        /// <summary>The options stored with the primary project: the same root as Project.</summary>
        PrimaryProject = Project,
        Workspace,
        ProjectDefaults,
        Machine,
        MachineProject,

        /// <summary>The user's options on this workstation (the visualization editor's): the same root as User.</summary>
        WorkstationUser = User,

        /// <summary>The user's options of the project (the visualization editor's): the same root as UserProject.</summary>
        Configuration = UserProject,
        Folder,

        /// <summary>The plug-ins' options (the property view's): the same root as User.</summary>
        Plugin = User,

        /// <summary>The options of the primary project (the visual elements' designer options): the same root as Project.</summary>
        ProjectOption = Project,

        /// <summary>The user's options of the visual elements: the same root as User.</summary>
        UserOption = User,
        USER_PROJECT = Folder + 4,
        Profile,
        COMMON,
        User_Local,

        /// <summary>The user's options of the environment (the method and property wizards' languages): the same root as User.</summary>
        Environment = User,
        Default = User_Local + 2,

        /// <summary>The user's workbench options (the drive tool's recent projects): the same root as User.</summary>
        WORKBENCH = User,
        ElreVia,
        SystemOptions,
        CFC,
        Computer,
        // The parts name the user and machine-project roots also by these names.
        CurrentUser = User,
        CurrentMachineProject = MachineProject,

        /// <summary>The user's personal options: the same root as User.</summary>
        Personal = User,

        /// <summary>The options of the installed components: the machine's root.</summary>
        Component = Machine,

        /// <summary>The user's options of the tools (the symbol configuration editor's view): the same root as User.</summary>
        Tools = User,

        /// <summary>The options common to the user's projects (the device editor's): the same root as User.</summary>
        Common = User
    }
}
