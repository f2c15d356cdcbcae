/*
 * Tests the drive customization's models without their WPF editor: soft parameters with their
 * type-dependent defaults and validation, archiving through the platform's archive writer and
 * reader, conversion of an old menu collection, validity rules, unit conversion expressions, array
 * variables in the variable browser, and the service command found by its batch words. Most
 * objects are made by the component manager from their type guid. The class belongs to the
 * "Projects of the engine" collection, so xUnit does not run its tests in parallel with the other
 * classes of that collection, which share the engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvreZo.Common;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using Seldelio.Common;
using Xunit;

namespace Tests.P086
{
    /// <summary>
    /// The drive customization's models beneath its WPF editor (the object kind itself implements
    /// 039's interface with WPF collection views and does not load under Mono), and the service
    /// command.
    /// </summary>
    [Collection("Projects of the engine")]
    public class DriveCustomizationTests
    {
        /// <summary>
        /// Creates a registered type through the component manager and casts it; a guid that names
        /// another type fails at the cast with InvalidCastException.
        /// </summary>
        static T Create<T>(string guid)
        {
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(guid));
        }

        [Fact]
        public void ASoftParameterTakesTheDefaultsOfItsTypeAndIsValidatedByIt()
        {
            var parameter = Create<SoftParameter>("{A866E5C8-8C3F-4C15-9CEC-DF8E2A9E7695}");
            // The second argument becomes the Tag, as the archive test shows with 2007. A fresh
            // parameter is REAL, uses the REAL function block and has a default that passes
            // validation.
            ISoftParameter6 fresh = SoftParameter.NewParameter(3, 2003);
            Assert.Equal(ParameterType.REAL, fresh.ParameterType);
            Assert.Equal("Real_User_Parameter_v2", ((SoftParameter)fresh).SoftFunctionBlockName);
            Assert.DoesNotContain("Default Value", ((SoftParameter)fresh).Error);

            parameter.ParameterType = ParameterType.BOOL;
            // After the type change, this call takes over the BOOL type's default "FALSE", clears
            // Min and switches to the BOOL function block.
            parameter.UpdatePropertiesAfterTypeChange();
            Assert.Equal("FALSE", parameter.Default);
            Assert.Null(parameter.Min);
            Assert.Equal("Bool_User_Parameter_v2", parameter.SoftFunctionBlockName);

            // Each default check holds for its own type only.
            parameter.ParameterType = ParameterType.BYTE;
            parameter.UpdatePropertiesAfterTypeChange();
            // "300" lies outside a byte's range of 0 to 255.
            parameter.Default = "300";
            Assert.Contains("Default Value is Not a Byte", parameter.Error);
            // No update call follows, yet the same "300" fits a 16-bit INT, so the Byte error is
            // gone: Error is checked against the current type.
            parameter.ParameterType = ParameterType.INT;
            Assert.DoesNotContain("Default Value", parameter.Error);
            // 70000 exceeds the INT maximum of 32767, and the message names INT only.
            parameter.Default = "70000";
            Assert.Contains("Default Value is Not a INT (16bit integer)", parameter.Error);
            Assert.DoesNotContain("Byte", parameter.Error);
        }

        /// <summary>
        /// Saves the model with an archive writer into a memory stream and returns what a reader
        /// loads from it. The stream is rewound to position 0 first, since the writer leaves it at
        /// the end and the reader would otherwise find nothing to load.
        /// </summary>
        static object ArchivedAndReadBack(object model)
        {
            var stream = new MemoryStream();
            var writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}"));
            writer.Initialize(stream, null);
            writer.Save((IArchivable)model);
            stream.Position = 0;
            var reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}"));
            reader.Initialize(stream);
            return reader.Load();
        }

        // The models are stored within the drive customization: each is archived with its values
        // and the objects it holds, and read back by its type guid.
        [Fact]
        public void ASoftParameterAMenuAndADiagramItemAreArchivedAndReadBack()
        {
            ISoftParameter6 parameter = SoftParameter.NewParameter(7, 2007);
            parameter.Name = "Torque";
            parameter.Units = "Nm";
            parameter.Max = "250";
            parameter.IsVariableUnits = true;
            parameter.SoftParameterUnitSelectorId = 3;
            // 0x0005 lies in the Application range, which the validity test below shows reaching
            // up to 0x7FFF, so the copy's rule reads back as Application.
            parameter.SoftValidityRule.ValidityNumber = 0x0005;
            var copy = Assert.IsType<SoftParameter>(ArchivedAndReadBack(parameter));
            Assert.Equal("Torque", copy.Name);
            Assert.Equal(2007, copy.Tag);
            Assert.Equal(ParameterType.REAL, copy.ParameterType);
            Assert.Equal("Nm", copy.Units);
            Assert.Equal("250", copy.Max);
            Assert.True(copy.IsVariableUnits);
            Assert.Equal(3, copy.SoftParameterUnitSelectorId);
            Assert.Equal(ValidityRuleType.Application, copy.SoftValidityRule.ValidityRuleType);
            Assert.Equal(0x0005, copy.SoftValidityRule.ValidityNumber);

            var menu = new SoftMenuNew("Parameters", 10009, ViewLevel.ENGINEER) { NodeType = SoftMenuType.ParameterList };
            var menuCopy = Assert.IsType<SoftMenuNew>(ArchivedAndReadBack(menu));
            Assert.Equal("Parameters", menuCopy.Name);
            Assert.Equal(SoftMenuType.ParameterList, menuCopy.NodeType);
            Assert.Equal(ViewLevel.ENGINEER, menuCopy.ViewLevel);

            var comment = Create<CommentDiagramItem>("{0D52E5AA-E458-4275-A55E-143016178C88}");
            comment.Comment = "Speed loop";
            comment.X = 40;
            comment.RotationAngle = 90;
            var commentCopy = Assert.IsType<CommentDiagramItem>(ArchivedAndReadBack(comment));
            Assert.Equal("Speed loop", commentCopy.Comment);
            Assert.Equal(40, commentCopy.X);
            Assert.Equal(90, commentCopy.RotationAngle);
        }

        // Unsigned hex values above the signed 32-bit range and TIME bounds with the long prefix
        // are valid literals of their types.
        [Fact]
        public void TheValidatorTakesUnsignedHexAndLongTimeLiterals()
        {
            // 16#FFFFFFFF is 4294967295 and 16#80000000 is 2147483648; both lie above
            // Int32.MaxValue (2147483647) and must still parse as UDINT literals.
            var parameter = Create<SoftParameter>("{A866E5C8-8C3F-4C15-9CEC-DF8E2A9E7695}");
            parameter.ParameterType = ParameterType.UDINT;
            parameter.UpdatePropertiesAfterTypeChange();
            parameter.Min = "0";
            parameter.Max = "16#FFFFFFFF";
            parameter.Default = "16#80000000";
            Assert.DoesNotContain("Default Value is Not a UDINT", parameter.Error);
            Assert.DoesNotContain("Max Value Error", parameter.Error);

            parameter.ParameterType = ParameterType.TIME;
            parameter.UpdatePropertiesAfterTypeChange();
            // The bounds are 60 s and 120 s. T#90s falls between them, while T#3m (180 s) lies
            // above Max and brings the Min/Max error.
            parameter.Min = "TIME#1m";
            parameter.Max = "TIME#2m";
            parameter.Default = "T#90s";
            Assert.DoesNotContain("Min/Max Value Error", parameter.Error);
            parameter.Default = "T#3m";
            Assert.Contains("Min/Max Value Error", parameter.Error);
        }

        // A repository stored with an old menu collection that holds no menus still gets the
        // standard menus when it is converted.
        [Fact]
        public void AnOldMenuCollectionWithNoMenusIsConvertedToTheStandardMenus()
        {
            var menus = new System.Collections.ObjectModel.ObservableCollection<ISoftMenuNew>();
            // Even with an empty old collection, the converter fills in the eleven standard menus
            // with ids 10000 through 10010, and 10009 is "Parameters".
            new LegacyMenuConverter(new System.Collections.ObjectModel.ObservableCollection<ISoftMenu>(), 1).PopulateNewMenus(menus);
            Assert.Equal(Enumerable.Range(10000, 11), menus.Select(m => m.Id));
            Assert.Equal("Parameters", menus.Single(m => m.Id == 10009).Name);
        }

        [Fact]
        public void AValidityRuleReadsItsKindFromTheRangeOfItsNumber()
        {
            var rule = Create<SoftValidityRule>("{C687E333-5AB8-4632-B28C-29AE46F9BF88}");
            // The tested boundaries: 0 is AlwaysValid, 0x7FFF (32767) still Application, 0x8000
            // PreDefined, 0xC000 ElreviaFunction, and 0x10000 (65536), past 16 bits, falls back to
            // AlwaysValid.
            Assert.Equal(ValidityRuleType.AlwaysValid, SoftValidityRule.GetValidityTypeFromValidityId(0));
            Assert.Equal(ValidityRuleType.Application, SoftValidityRule.GetValidityTypeFromValidityId(0x7FFF));
            Assert.Equal(ValidityRuleType.PreDefined, SoftValidityRule.GetValidityTypeFromValidityId(0x8000));
            Assert.Equal(ValidityRuleType.ElreviaFunction, SoftValidityRule.GetValidityTypeFromValidityId(0xC000));
            Assert.Equal(ValidityRuleType.AlwaysValid, SoftValidityRule.GetValidityTypeFromValidityId(0x10000));

            // Setting a kind sets the number to the lowest of its range: 0xC000 here, and 1 for
            // Application, since 0 belongs to AlwaysValid.
            rule.ValidityRuleType = ValidityRuleType.ElreviaFunction;
            Assert.Equal(0xC000, rule.ValidityNumber);
            rule.ValidityRuleType = ValidityRuleType.Application;
            Assert.Equal(1, rule.ValidityNumber);
        }

        // The unit editor's view model holds its WPF editor and does not load under Mono; its
        // conversions do.
        [Fact]
        public void AUnitConvertsToItselfAndBackThroughItsExpressions()
        {
            var selector = Create<SoftParameterUnitSelector>("{92E45A21-9127-453E-857F-28FCC6EF5D90}");
            ISoftParameterUnit unit = selector.NewUnit();
            unit.ReadExpression = "(var1 * 2) + 1";
            unit.WriteExpression = "(var2 - 1) / 2";
            // The forward converter uses ReadExpression with var1; the backward one uses
            // WriteExpression with var2 and the selector's base format.
            var to = new ConverterFunction(unit.Format, unit, true);
            var from = new ConverterFunction(selector.BaseFormat, unit, false);

            // 10 gives (10 * 2) + 1 = 21, and 10 is kept as the unit's SampleData; back again, (21
            // - 1) / 2 = 10.
            to.InputVariable = 10;
            Assert.Equal(21, to.OutputVariable);
            Assert.Equal(10, unit.SampleData);
            from.InputVariable = to.OutputVariable;
            Assert.Equal(10, from.OutputVariable);

            // The output keeps the decimals of the format; a broken expression leaves it as it was.
            unit.ReadExpression = "var1 / 3";
            // 10 / 3 = 3.333… is shown with the two decimals of REAL_PRECISION_2 as 3.33.
            to.Format = ValueFormat.REAL_PRECISION_2;
            Assert.Equal(3.33, to.OutputVariable);
            // "var1 *" does not parse, so Evaluate keeps the previous 3.33 and only sets
            // ErrorMessage.
            unit.ReadExpression = "var1 *";
            to.Evaluate();
            Assert.Equal(3.33, to.OutputVariable);
            Assert.NotNull(to.ErrorMessage);
        }

        // The variable browser's tree: each element of an array variable is of its variable's POU.
        [Fact]
        public void TheElementsOfAnArrayVariableTakeItsPouType()
        {
            // An INT array with one dimension from 0 to 2, bounds inclusive, so the wrapper holds
            // three element items; the variable is wrapped under the POU type "Program", which
            // each element must carry.
            var array = new ArrayType(new CompiledType(TypeClass.Int), new IArrayDimension[] { new ArrayDimension(0, 2) });
            var variable = new VariableWrapper(Tests.P089.Fake.Of<IVariable3>("OrgName", "Speeds", "Type", array,
                "Initial", new LiteralExpression(new LiteralValue(0L), array)), Guid.Empty, "Program");
            Assert.Equal(3, variable.Items.Count);
            Assert.All(variable.Items, item => Assert.Equal("Program", item.POUType));
        }

        [Fact]
        public void TheServiceCommandRunsByItsBatchWordsAndShowsTheAboutBox()
        {
            // The engine is initialised so that its command manager holds the registered commands
            // to search.
            SystemInstances.Engine.Initialize();
            string[] args;
            // Finds the command by its two batch words; args receives any arguments found and is
            // not used here.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(
                new[] { "Seldelio service information", "Seldelio service information description" }, out args);
            Assert.Equal("SeldelioServiceCommand", command.GetType().Name);

            string shown = null;
            // ExecuteBatch does not return while the about box is open, so a Windows Forms timer,
            // running in the message loop on the same thread, looks for the box every 100 ms,
            // records its caption and closes it.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                CommonAboutBox box = Application.OpenForms.OfType<CommonAboutBox>().FirstOrDefault();
                if (box != null)
                {
                    shown = box.Text;
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                command.ExecuteBatch(command.CreateBatchArguments());
            }
            finally
            {
                // Disposing the timer stops it, so it cannot fire during later tests.
                timer.Dispose();
            }
            // The caption recorded by the timer must be the localized product name; it stays null
            // if no box was ever found.
            Assert.Equal(Seldelio.Common.Localisation.Strings.SeldelioFennotor, shown);
        }
    }
}
