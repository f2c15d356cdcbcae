/*
 * Tests switching the active visualization profile of a project whose visualizations use installed
 * elements. AddProfile writes a profile into the fixture's repository source, then re-adds the
 * source so that its profiles are read again from disk. Information builds the profile's main
 * library entry and the updates it announces. Setting VisualProfileManager.Singleton.ActiveProfile
 * performs the switch. The switch replaces element types that the new profile lacks and runs
 * announced updates; when it fails, the old profile stays active. _project, _folder, _source,
 * _repository, Install, AddVisu and ReadVisu are inherited from Tests.P114.ElementProject.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using ProfileInformation = PELTELOR.ElreVia.VisualElemRepository.ProfileInformation;

namespace Tests.P115
{
    /// <summary>The switch of the active visualization profile of a project with visualizations.</summary>
    [Collection("Projects of the engine")]
    public class ProfileSwitchTests : Tests.P114.ElementProject
    {
        /// <summary>
        /// Display name of the library in which ElementLibrary.Identify looks up the element types.
        /// </summary>
        const string Elements = "VisuTestElems, 1.0.0.0 (Acme)";

        /// <summary>Writes a profile of these elements with this information and reads the source again, as a new start does.</summary>
        IVisualizationProfile AddProfile(string stName, ProfileInformation info, params string[] types)
        {
            // These declarations are what Identify reads the element signatures from: interface,
            // lamp, trace and runtime trace.
            var declarations = new[] { ElementLibrary.Interface, ElementLibrary.Lamp, Tests.P114.ElementTests.Trace, Tests.P114.ElementTests.RuntimeTrace };
            // Each requested type name becomes one element identification, and all of them are
            // written as one profile.
            VisualElementRepositoryTests.WriteProfile(_source, stName, info, types.Select(t => ElementLibrary.Identify(_folder, Elements, t, declarations)).ToArray());
            // The source is removed and added again under its old name, so its profiles are
            // reloaded. _source must then point to the new source object, since the old one
            // belongs to the removed source.
            _repository.Sources.RemoveRepositorySource(_source, false);
            _repository.Sources.AddRepositorySource("Tests114", _folder, false);
            _source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests114");
            // Single fails if no profile, or more than one profile, carries stName.
            return _source.AvailableProfiles.Single(p => p.Profile.Name == stName).Profile;
        }

        /// <summary>
        /// Builds profile information whose main element library is VisuElems of the given version,
        /// with one update provider registered for VisuElems of System. Every update passed in is
        /// added as a necessary update.
        /// </summary>
        static ProfileInformation Information(string stVersion, params ProfileSwitchChangeDescriptionBase[] updates)
        {
            var libraries = new LibrariesInformation();
            libraries.Add(new SingleLibraryInformation("VisuElems, " + stVersion + " (System)", VisuLibraryUsage.MainElementLibrary));
            var information = new ProfileSwitchUpdateInformation();
            information.AddProvider("VisuElems", "System", new Guid("{5B0E4C1D-7A2F-4E6B-9C3D-1F8A2B4C6D8E}"));
            foreach (var update in updates)
                information.AddNecessaryUpdate(update);
            return new ProfileInformation(libraries, information, null);
        }

        [Fact]
        public void ASwitchConvertsTheTracesThatTheNewProfileLacksAndGivesACopiedVisualizationGuidsOfItsOwn()
        {
            // Only the trace and the lamp are installed, so the visualization starts with these
            // two element types.
            Install(new[] { "VisuFbElemTrace", "VisuFbElemLamp" }, Tests.P114.ElementTests.Trace, ElementLibrary.Lamp);
            // The new profile offers the runtime trace instead of the trace, so the switch must
            // convert the trace.
            IVisualizationProfile newProfile = AddProfile("New", Information("4.0.0.0"), "VisuFbElemRuntimeTrace", "VisuFbElemLamp");
            var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"));
            var trace = (ITraceCreator)factory.CreateInstance("VisuFbElemTrace");
            trace.Position = new Rectangle(10, 20, 300, 200);
            // The trace refers to its packet by name and a fresh guid.
            trace.Trace = new NameGuidObject { Name = "App.Trace.Packet", Guid = Guid.NewGuid() };
            IVisualElemCreator lamp = factory.CreateInstance("VisuFbElemLamp");
            ((IRectangularElementCreator)lamp).Position = new Rectangle(10, 230, 40, 40);
            Guid visu = AddVisu(trace.CreateVisualElement("Trace1"), lamp.CreateVisualElement("Lamp1"));
            // A copy of the visualization, as a paste leaves it: with the guids of the original.
            var copy = (IObject)((VisualObject)ReadVisu(visu)).Clone();
            // The copy is added at the root with a new object guid, while its content still holds
            // the original's guids.
            Guid copied = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), copy, "Copy", -1);

            // Setting ActiveProfile runs the whole switch, including conversion, before returning.
            VisualProfileManager.Singleton.ActiveProfile = newProfile;

            Assert.Equal("New", VisualProfileManager.Singleton.ActiveProfile.Name);
            // Both visualizations must now hold a runtime trace where the trace was, with the lamp
            // kept, in that order.
            foreach (Guid guid in new[] { visu, copied })
                Assert.Equal(new[] { "VisuFbElemRuntimeTrace", "VisuFbElemLamp" }, ReadVisu(guid).VisualElemList.Cast<IVisualElem>().Select(e => e.TypeName));
            // After the switch, the copy must have an inputs FB guid of its own and no longer
            // share the original's.
            Assert.NotEqual(((IVisualObject5)ReadVisu(visu)).LanguageModelGuidInfo.VisuInputsFBGuid, ((IVisualObject5)ReadVisu(copied)).LanguageModelGuidInfo.VisuInputsFBGuid);
            // Every element of the copy must name the copy as its owning object, not the
            // visualization it was cloned from.
            Assert.All(ReadVisu(copied).VisualElemList.Cast<IVisualElem>(), e => Assert.Equal(copied, e.OwningObjectGuid));
        }

        [Fact]
        public void TheUpdatesThatALibraryAnnouncesRunThroughItsUpdateProvider()
        {
            // Only the lamp is installed, so no visualization contains a trace.
            Install(new[] { "VisuFbElemLamp" }, ElementLibrary.Lamp);
            IVisualElemCreator lamp = ((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"))).CreateInstance("VisuFbElemLamp");
            ((IRectangularElementCreator)lamp).Position = new Rectangle(10, 20, 40, 40);
            Guid visu = AddVisu(lamp.CreateVisualElement("Lamp1"));

            // An update of an element type that no visualization uses has nothing to run on.
            VisualProfileManager.Singleton.ActiveProfile = AddProfile("Unused", Information("4.1.0.0",
                new ProfileSwitchElementChangeDescription("VisuFbElemTrace", "Fix", "VisuElems", "System", new Version(4, 1))), "VisuFbElemLamp");
            // The update for the unused trace type had nothing to run on, so the switch completed.
            Assert.Equal("Unused", VisualProfileManager.Singleton.ActiveProfile.Name);

            // One for all visualizations needs the library's update provider: without it the switch fails and changes nothing.
            long lId = ((IVisualObject2)ReadVisu(visu)).ProfileCompatibilityId;
            IVisualizationProfile profile = AddProfile("All", Information("4.2.0.0",
                new ProfileSwitchGlobalChangeDescription("Fix", "VisuElems", "System", new Version(4, 2), false)), "VisuFbElemLamp");
            // The exception message must contain 5b0e4c1d, the first part of the provider guid
            // registered in Information, written in lower case.
            Assert.Contains("5b0e4c1d", Assert.ThrowsAny<Exception>(() => VisualProfileManager.Singleton.ActiveProfile = profile).Message);
            // After the failure, the previous profile is still active and the visualization's
            // compatibility id is unchanged.
            Assert.Equal("Unused", VisualProfileManager.Singleton.ActiveProfile.Name);
            Assert.Equal(lId, ((IVisualObject2)ReadVisu(visu)).ProfileCompatibilityId);
        }

        /// <summary>
        /// Adds the meter library to the given information's library list and returns the same
        /// object, so calls can be nested.
        /// </summary>
        static ProfileInformation WithMeter(ProfileInformation info, string stVersion)
        {
            info.Libraries.Add(new SingleLibraryInformation("VisuElemMeter, " + stVersion + " (System)", VisuLibraryUsage.AdditionalLibrary));
            return info;
        }

        [Fact]
        public void ASwitchToTheOlderMeterLibraryThatFailsGivesTheVisualizationsBack()
        {
            Install(new[] { "VisuFbElemLamp" }, ElementLibrary.Lamp);
            // A primary project as the program opens it: it provides a language model.
            _project.Close();
            // The project is recreated with the primary and language model attributes, because the
            // fixture's project lacks them.
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests115.project", new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
            VisualProfileManager.Singleton.ActiveProfile = AddProfile("Old", WithMeter(Information("4.1.0.0"), "3.5.3.0"), "VisuFbElemLamp");
            IVisualElemCreator lamp = ((IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}"))).CreateInstance("VisuFbElemLamp");
            ((IRectangularElementCreator)lamp).Position = new Rectangle(10, 20, 40, 40);
            Guid visu = AddVisu(lamp.CreateVisualElement("Lamp1"));

            // The switch fails after the visualizations were taken for modification; they are given back unsaved.
            IVisualizationProfile profile = AddProfile("New", WithMeter(Information("4.2.0.0",
                new ProfileSwitchGlobalChangeDescription("Fix", "VisuElems", "System", new Version(4, 2), false)), "3.5.2.0"), "VisuFbElemLamp");
            // The switch must fail; only that an exception is thrown is checked.
            Assert.ThrowsAny<Exception>(() => VisualProfileManager.Singleton.ActiveProfile = profile);
            // The visualization can be taken for modification again and set back without saving,
            // which shows that the failed switch gave it back.
            SystemInstances.ObjectMgr.SetObject(SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, visu), false, null);
        }
    }
}
