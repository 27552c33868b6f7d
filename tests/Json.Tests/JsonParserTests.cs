/*
 * Every call of Tools or Tool parses tools.json again from the test output folder, so the expected
 * counts and values are those of the shipped file. The technique theory builds a SequenceSpec from
 * each technique's initial values and loads that technique's handler by name from its own
 * assembly. The checkpoint classes at the end are local data-contract types that mirror the
 * checkpoint shape. They round-trip through the engine's ObjectToString and StringToObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using SequenceGenerator;
using SequenceSpec;
using Technique.Common;
using Utilities.JSONParser;
using Utilities.JSONParser.JSONClasses;
using Xunit;

namespace Json.Tests
{
    /// <summary>
    /// Reads the shipped tools.json and firmware versions file through JSONParserEngine as MainModel and the firmware
    /// dialog do, and round-trips checkpoint-like data through the engine's reader and writer.
    /// </summary>
    public class JsonParserTests
    {
        /// <summary>
        /// Folder of the test binaries, where tools.json and the firmware file are read. The
        /// firmware test also restores it as the current directory.
        /// </summary>
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// A new engine parses the file on each call, so no test sees objects another test has
        /// changed.
        /// </summary>
        static MeasurementSequenceTools Tools()
        {
            var engine = new JSONParserEngine();
            engine.ParseJSONData(Path.Combine(Dir, "tools.json"));
            return engine.Tools.SequenceToolsList;
        }

        /// <summary>
        /// Single throws if the name is missing or appears in more than one group.
        /// </summary>
        static Toolslist Tool(string name) =>
            Tools().Measurementsteps.Toolgroupslist.SelectMany(g => g.Toolslist).Single(t => t.Name == name);

        [Fact]
        public void ToolsFileParsesIntoTheStructuresMainModelWalks()
        {
            var engine = new JSONParserEngine();
            engine.ParseJSONData(Path.Combine(Dir, "tools.json"));
            MeasurementSequenceTools tools = engine.Tools.SequenceToolsList;

            Assert.Equal(new[] { "Cell On", "Cyclic Voltammetry", "Cell Off" }, tools.Defaultsequence.Select(d => d.Stepname));
            // Each group is written as type:count; for example, "Normal Tool:10" is a group of
            // type Normal Tool holding ten tools.
            Assert.Equal(new[] { "Measurement Technique:14", "Normal Tool:10", "Switch Matrix:2" },
                tools.Measurementsteps.Toolgroupslist.Select(g => g.GroupType + ":" + g.Toolslist.Length));
            Assert.Equal("Disabled", Tool("Impedance").Toolstatus);
            Assert.Equal("Register Map", Tool("MMR Register").Subtoolslist.Single().Name);
            // Substring(13) drops the first 13 characters, so only the file name after that
            // fixed-length prefix is compared.
            Assert.Equal("Circuit-LBW.html", Tool("Low Bandwidth").SVGFilePath.Substring(13));

            Subtoolslist range = Tool("Cyclic Voltammetry").Subtoolslist.Single(s => s.Name == "Current Range");
            Assert.Equal("select", range.Widget.Type);
            Assert.Equal("9", range.Widget.Initval);
            // Each option is written as Display=ValidValue, for example "1 mA=1".
            Assert.Equal(new[] { "9 mA=9", "1 mA=1", "0.1 mA=0.1", "0.01 mA=0.01" }, range.Widget.Optionslist.Select(o => o.Display + "=" + o.ValidValue));

            GraphTypes cv = tools.GraphTypes.Single(g => g.MeasurementTechnique == "Cyclic Voltammetry");
            Assert.Equal(new[] { "CV Response", "Current vs Voltage" }, cv.TechniqueGraphTypes);
            // Every graph type has exactly one help path.
            Assert.Equal(cv.TechniqueGraphTypes.Length, cv.TechniqueGraphTypesHelpPath.Length);

            ValidationRules position = tools.ValidationRules.Single(r => r.ToolName == "Cell Off");
            // The four fields are joined with ':' so they can be compared in one assertion.
            Assert.Equal("Position:After:ToolGroup:Measurement Techniques", string.Join(":", position.RuleType, position.Position.Place, position.Position.Type, position.Position.Name));

            Register register = engine.RegisterFieldMapping.RegBlocks.Single().Registers.Single(r => r.Name == "REG_2000");
            Assert.Equal(new[] { "0x000", "32", "0x00000000" }, new[] { register.Address, register.Size, register.DefaultValue });
            RegisterField field = register.Fields.Single();
            Assert.Equal(new[] { "0", "31", "value" }, new[] { field.Start, field.Stop, field.Uidisplay.Type });
            // 4294967295 is 2^32 − 1, the largest value of a field running from bit 0 to bit 31.
            Assert.Equal(4294967295, field.Uidisplay.Max);
        }

        /// <summary>The map is matched on the last three hex digits of an address, as MainModel.GetRegisterSequence does.</summary>
        [Fact]
        public void RegisterMapHoldsEveryAddressTheConverterEmits()
        {
            var engine = new JSONParserEngine();
            engine.ParseJSONData(Path.Combine(Dir, "tools.json"));
            // Each address is parsed as hex and reprinted with at least three uppercase digits;
            // for example, "0x000" becomes "000".
            var mapped = engine.RegisterFieldMapping.RegBlocks.SelectMany(b => b.Registers).Select(r => Convert.ToInt64(r.Address, 16).ToString("X3")).ToList();
            foreach (long[] row in new SequenceToRegisterValuesConverter().GetRegisterValues(null))
            {
                // The address in row[2] is printed as eight hex digits and the last three are
                // kept; for example, 0x00012ABC gives "ABC". Higher digits are therefore not
                // compared.
                Assert.Contains(row[2].ToString("X8").Substring(5), mapped);
            }
        }

        /// <summary>
        /// The technique's initial values go to its handler as the model sends them (value = the number, UI value = the
        /// select's display text, else the number): each sub-tool is understood and parses, and each listed graph type plots.
        /// </summary>
        [Theory]
        [InlineData("Amperometry")]
        [InlineData("Open Circuit Potential")]
        [InlineData("Body Impedance")]
        [InlineData("Three Wire Impedance")]
        [InlineData("Four Wire Impedance")]
        [InlineData("Bio Impedance")]
        [InlineData("Electrodermal Activity")]
        [InlineData("Linear Sweep Voltammetry")]
        [InlineData("Cyclic Voltammetry")]
        [InlineData("Square Wave Voltammetry")]
        [InlineData("Electrocardiogram")]
        [InlineData("Chrono Amperometry")]
        [InlineData("Battery Impedance")]
        public void TechniqueToolFitsItsHandler(string name)
        {
            // The invariant culture makes numbers formatted or parsed on this thread use '.' as
            // the decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var step = new SequenceStep { StepName = name, StepValues = Tool(name).Subtoolslist.Select(s =>
            {
                // Parsing and reprinting normalises the initial value; for example, "9.0" becomes
                // "9". It then matches the ValidValue strings that 580 looks up.
                string value = double.Parse(s.Widget.Initval, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                // Single throws if no option, or more than one, holds the value.
                string ui = s.Widget.Type == "select" ? s.Widget.Optionslist.Single(o => o.ValidValue == value).Display : value;
                return new SubToolValues { SubToolName = s.Name, SubToolValue = value, SubToolUIValue = ui };
            }).ToList() };
            var spec = new SequenceSpec.SequenceSpec { SequenceSteps = new List<SequenceStep> { step } };
            // Spaces are removed from the name; for example, "Cyclic Voltammetry" gives
            // Technique.CyclicVoltammetry.CyclicVoltammetryHandler in assembly
            // Technique.CyclicVoltammetry. GetType throws if that type is not found.
            string t = name.Replace(" ", "");
            var handler = (MeasurementHandlerBase)Activator.CreateInstance(Type.GetType($"Technique.{t}.{t}Handler, Technique.{t}", true));
            var messages = new List<string>();
            // Each property change records the handler's current feedback message, or null if
            // there is none.
            handler.PropertyChanged += (s, e) => messages.Add(handler.FeedbackOfActions?.FeedbackMessage);

            // Only the messages raised during parsing and encoding are checked; the encoded result
            // is not.
            handler.GetOptionsFromSequenceSpec(spec).Encode();

            Assert.DoesNotContain(messages, m => m != null && m.Contains("don't understand"));
            foreach (string graph in Tools().GraphTypes.Single(g => g.MeasurementTechnique == name).TechniqueGraphTypes)
            {
                // Plots graph 0 for every listed graph type, using the x values 1 to 30.
                handler.GetGraphData(new GraphPlotSettings(0, graph, spec, Enumerable.Range(1, 30).Select(i => (float)i).ToList()), out GraphPlotData gd);
                Assert.NotEmpty(gd.PlotLabels);
            }
        }

        [Fact]
        public void FirmwareVersionComesFromTheShippedFileOrIsZero()
        {
            var engine = new JSONParserEngine();
            // A fresh, empty temporary folder with no firmware file in it.
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            try
            {
                Directory.SetCurrentDirectory(Dir);
                engine.ParseFirmwareJSONFile();
                Assert.Equal("1.0.0.4", engine.FirmwareVersions.Version);

                Directory.SetCurrentDirectory(empty);
                engine.ParseFirmwareJSONFile();
                Assert.Equal("0.0.0.0", engine.FirmwareVersions.Version);
            }
            finally
            {
                // Moves out of the temporary folder before deleting it, since Windows will not
                // remove a process's current directory. A non-recursive Delete also needs the
                // folder to be empty.
                Directory.SetCurrentDirectory(Dir);
                Directory.Delete(empty);
            }
        }

        /// <summary>
        /// KnownType lets a data-contract serializer take a TechniqueStep where a Step is declared,
        /// which is how 664 gets the subclass back.
        /// </summary>
        [DataContract]
        [KnownType(typeof(TechniqueStep))]
        public class Step
        {
            [DataMember] public string Name { get; set; }
        }

        [DataContract]
        public class TechniqueStep : Step
        {
            [DataMember] public double Value { get; set; }
        }

        [DataContract]
        public class Checkpoint
        {
            [DataMember] public string CheckpointName { get; set; }
            [DataMember] public DateTime TimeofCreation { get; set; }
            [DataMember] public List<Step> Sequence { get; set; }
            [DataMember] public List<long> RawRegisterData { get; set; }
            [DataMember] public List<List<double>> GraphYValue { get; set; }
        }

        [Fact]
        public void CheckpointListRoundTripsThroughWriterAndReader()
        {
            var engine = new JSONParserEngine();
            var checkpoints = new List<Checkpoint>
            {
                new Checkpoint
                {
                    // UTC kind: the value read back may be in local time, so 663 converts it to
                    // UTC before comparing.
                    CheckpointName = "CheckPoint1 10:15 AM", TimeofCreation = new DateTime(2024, 5, 6, 10, 15, 0, DateTimeKind.Utc),
                    Sequence = new List<Step> { new Step { Name = "Cell On" }, new TechniqueStep { Name = "Cyclic Voltammetry", Value = -2.5 } },
                    RawRegisterData = new List<long> { 0, 3187701920 }, GraphYValue = new List<List<double>> { new List<double> { 1.5, -0.25 } }
                },
                new Checkpoint { CheckpointName = "CheckPoint2", Sequence = new List<Step>() }
            };

            string json = engine.ObjectToString(checkpoints, typeof(List<Checkpoint>));
            var back = (List<Checkpoint>)engine.StringToObject(json, typeof(List<Checkpoint>));

            // Writing the list that was read back gives the same text, so nothing was lost or
            // reordered.
            Assert.Equal(json, engine.ObjectToString(back, typeof(List<Checkpoint>)));
            Assert.Equal(checkpoints[0].TimeofCreation, back[0].TimeofCreation.ToUniversalTime());
            Assert.Equal(-2.5, Assert.IsType<TechniqueStep>(back[0].Sequence[1]).Value);
            Assert.Equal(new long[] { 0, 3187701920 }, back[0].RawRegisterData);
            Assert.Null(back[1].RawRegisterData);
        }
    }
}
