/*
 * Each test builds a MainModel from the shipped tools.json in the shared working folder. A new
 * model also reads Checkpoints.json and Config.json from that folder, as the last test shows. A
 * measurement runs as SequenceNewTry, then CreateNewCheckpoint, then a wait until IsMeasuring
 * turns false, against the board that ModelFixture provides at Port or LongPort. The expected
 * curves follow that board's data pattern, given at each measurement. Files written here are
 * deleted in finally, so later models start with no checkpoints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SensorExpertModel;
using SensorExpertModel.RegisterMapDetails;
using SensorExpertModel.Tools;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// MainModel as the program builds it from the shipped tools.json, measuring against the board stand-in.
    /// One class: the tests share the working folder.
    /// </summary>
    public class MainModelTests : IClassFixture<ModelFixture>
    {
        /// <summary>
        /// Measured values arrive as floats, so doubles are compared within 0.001.
        /// </summary>
        private const double Tolerance = 1e-3;

        private static string[] Names(IEnumerable<IToolControl> tools)
        {
            return tools.Select(tool => tool.ToolName).ToArray();
        }

        /// <summary>
        /// SequenceNewTry must return a non-negative key, and its message is shown on failure. The
        /// checkpoint is made from a new MeasurementSequence built from the live one, and the wait
        /// is capped at 30 s.
        /// </summary>
        private static CheckpointModel Measure(MainModel main, MeasurementSequence sequence)
        {
            KeyValuePair<int, string> result = main.SequenceNewTry(sequence);
            Assert.True(result.Key >= 0, result.Value);
            CheckpointModel checkpoint = main.CreateNewCheckpoint(new MeasurementSequence(sequence, true));
            // SpinUntil returns false on timeout, so a run that never ends fails the test instead
            // of hanging it.
            Assert.True(SpinWait.SpinUntil(() => !main.DeviceCommunicationHandler.IsMeasuring, 30000));
            return checkpoint;
        }

        private static void AssertSeries(IEnumerable<double> expected, IEnumerable<double> actual)
        {
            // Lengths must match, and each pair of elements must differ by less than Tolerance.
            Assert.Equal(expected.ToArray(), actual.ToArray(), (a, b) => Math.Abs(a - b) < Tolerance);
        }

        [Fact]
        public void StartBuildsToolboxDefaultSequenceAndGraphTypes()
        {
            MainModel main = new MainModel();
            MeasurementSequence sequence = main.SequenceDetails;

            Assert.Equal(new[] { "Measurement Techniques", "Tools", "Switch Matrix" }, sequence.CurrentToolBoxControls.Select(group => group.Name));
            Assert.IsType<HighBandwidth>(sequence.CurrentToolBoxControls[2].Tools[0]);
            Assert.Equal(new[] { "Cell On", "Cyclic Voltammetry", "Cell Off" }, Names(sequence.CurrentSequence));
            Assert.Equal(new[] { typeof(CellOn), typeof(CyclicVoltammetry), typeof(CellOff) }, sequence.CurrentSequence.Select(tool => tool.GetType()));
            Assert.Equal(Names(sequence.CurrentSequence), Names(sequence.DefaultSequence));
            Assert.Contains("Amperometry", sequence.MeasurementTechniques);
            Assert.Equal("Cyclic Voltammetry", sequence.CurrentMeasurementTechnique);
            Assert.Equal(new[] { "CV Response", "Current vs Voltage" }, main.LatestData.GraphTypeList);
        }

        [Fact]
        public void SequenceEditsAreEvaluatedAndResetToDefault()
        {
            MainModel main = new MainModel();
            MeasurementSequence sequence = main.SequenceDetails;
            // Evaluate returns a status and a message; the default sequence gives "Ready" with an
            // empty message.
            Assert.Equal(new KeyValuePair<string, string>("Ready", string.Empty), sequence.Evaluate());

            // A second technique from the toolbox: a new tool, the current technique, and too many techniques
            IToolControl toolBoxAmperometry = sequence.CurrentToolBoxControls[0].Tools.First(tool => tool.ToolName == "Amperometry");
            IToolControl amperometry = sequence.GetNewToolRegisterMapFromToolBox("Amperometry", false);
            Assert.IsType<Amperometry>(amperometry);
            Assert.NotSame(toolBoxAmperometry, amperometry);
            // The sequence becomes Cell On, Cyclic Voltammetry, Amperometry, Cell Off.
            sequence.CurrentSequence.Insert(2, amperometry);
            // Choosing Amperometry as the technique also switches the graph types to its own.
            sequence.VerifyTechnique("Amperometry");
            Assert.Equal("Amperometry", sequence.CurrentMeasurementTechnique);
            Assert.Equal(new[] { "Current vs Time" }, main.LatestData.GraphTypeList);
            KeyValuePair<string, string> result = sequence.Evaluate();
            Assert.Equal("Error", result.Key);
            Assert.Contains("Only one measurement technique", result.Value);

            // Cell Off before the technique: a warning; without Cell On: an error
            sequence.CurrentSequence.Remove(amperometry);
            // Cell Off moves from the end to index 1, giving Cell On, Cell Off, Cyclic
            // Voltammetry.
            IToolControl cellOff = sequence.CurrentSequence.Last();
            sequence.CurrentSequence.Remove(cellOff);
            sequence.CurrentSequence.Insert(1, cellOff);
            result = sequence.Evaluate();
            Assert.Equal("Warning", result.Key);
            Assert.Contains("Cell Off must come after", result.Value);
            // Removing Cell On turns the warning into an error.
            sequence.CurrentSequence.RemoveAt(0);
            Assert.Equal("Error", sequence.Evaluate().Key);

            // A copied MMR tool stays enabled and has its own registers
            MMRRegister mmr = (MMRRegister)sequence.GetNewToolRegisterMapFromToolBox("MMR Register", false);
            Assert.Equal("Enabled", mmr.ToolStatus);
            // The copy's register objects are separate from those of the toolbox MMR Register, the
            // last tool of group 1.
            Assert.NotSame(((MMRRegister)sequence.CurrentToolBoxControls[1].Tools.Last()).RegisterList[0], mmr.RegisterList[0]);

            sequence.LoadDefaultSequence();
            Assert.Equal(new[] { "Cell On", "Cyclic Voltammetry", "Cell Off" }, Names(sequence.CurrentSequence));
            // The reset gives copies, not the default sequence's own objects, so later edits leave
            // the default intact.
            Assert.NotSame(sequence.DefaultSequence[0], sequence.CurrentSequence[0]);
            Assert.Equal("Cyclic Voltammetry", sequence.CurrentMeasurementTechnique);
            Assert.Equal("Ready", sequence.Evaluate().Key);
        }

        [Fact]
        public void ToolWithASubToolWithoutControlIsCopiedFromTheToolBox()
        {
            MainModel main = new MainModel();
            NormalToolControl toolBoxFiltering = (NormalToolControl)main.SequenceDetails.CurrentToolBoxControls[1].Tools.First(tool => tool.ToolName == "Filtering");
            // The toolbox Filtering had no sub-tools, as Single at 777 shows, so this sub-tool,
            // whose ToolControl is null, is its only one.
            toolBoxFiltering.SubTools.Add(new SubTool { SubToolName = "Filter Type", SubToolUnit = string.Empty });

            NormalToolControl filtering = (NormalToolControl)main.SequenceDetails.GetNewToolRegisterMapFromToolBox("Filtering", false);
            SubTool subTool = (SubTool)filtering.SubTools.Single();
            Assert.NotSame(toolBoxFiltering.SubTools[0], subTool);
            Assert.Equal("Filter Type", subTool.SubToolName);
            // Copying carries the null ToolControl over without failing.
            Assert.Null(subTool.ToolControl);
        }

        [Fact]
        public void ToolWithARegisterMapSubToolIsCopiedFromTheToolBox()
        {
            MainModel main = new MainModel();
            NormalToolControl toolBoxShunt = (NormalToolControl)main.SequenceDetails.CurrentToolBoxControls[1].Tools.First(tool => tool.ToolName == "Shunt");
            // Shunt likewise gets a register-map sub-tool as its only one, which the copy must
            // reproduce with its bit length.
            toolBoxShunt.SubTools.Add(new SubToolMap { SubToolName = "Register Map", SubToolBitLength = 8 });

            NormalToolControl shunt = (NormalToolControl)main.SequenceDetails.GetNewToolRegisterMapFromToolBox("Shunt", false);
            SubToolMap subTool = Assert.IsType<SubToolMap>(shunt.SubTools.Single());
            Assert.NotSame(toolBoxShunt.SubTools[0], subTool);
            Assert.Equal("Register Map", subTool.SubToolName);
            Assert.Equal(8, subTool.SubToolBitLength);
        }

        [Fact]
        public void MeasurementsOfTwoTechniquesFillTheirCheckpointsAndGraphTypesSwitch()
        {
            MainModel main = new MainModel();
            // ChangePort returns true once the board answers, and the board reports firmware
            // "1234".
            Assert.True(main.DeviceCommunicationHandler.ChangePort(ModelFixture.Port));
            Assert.Equal("1234", main.DeviceCommunicationHandler.GetFirmwareVersion());
            MeasurementSequence sequence = main.SequenceDetails;
            // Point indexes 0 to Points − 1, used to build the expected curves.
            IEnumerable<double> points = Enumerable.Range(0, ModelFixture.Points).Select(point => (double)point);

            // Cyclic Voltammetry (technique 9, 5 floats a point, float k of point p = 900 + p + k/10): "CV Response" plots float 2,
            // a time in ms, in seconds, since the default scan takes over a second
            CheckpointModel cv = Measure(main, sequence);
            Assert.Equal(ModelFixture.Points * 5, cv.RawRegisterData.Count);
            // Float 2 divided by 1000; for example, point 0 gives 900.2 → 0.9002 s.
            AssertSeries(points.Select(p => (900.2 + p) / 1000), cv.GraphXValue);
            Assert.Equal(2, cv.GraphYValue.Count);
            Assert.False(main.DeviceCommunicationHandler.IsMeasuring);

            // "Current vs Voltage" re-plots the checkpoint: float 1 in volts against the current
            main.SetGraphDataByType("Current vs Voltage");
            AssertSeries(points.Select(p => (900.1 + p) / 1000), main.CheckPointModel[0].GraphXValue);
            Assert.Single(main.CheckPointModel[0].GraphYValue);
            // One help path per graph type, both pointing to the same file.
            Assert.Equal(new[] { "HTMLFiles\\CyclicVoltammetry.html", "HTMLFiles\\CyclicVoltammetry.html" }, main.LatestData.GraphTypeHelpPathList);

            // Amperometry (technique 0, 3 floats a point): time = float 0, current = float 1
            int index = sequence.CurrentSequence.FindIndex(tool => tool.ToolName == "Cyclic Voltammetry");
            sequence.CurrentSequence[index] = sequence.GetNewToolRegisterMapFromToolBox("Amperometry", false);
            sequence.FindCurrentMeasurementTechnique();
            CheckpointModel amperometry = Measure(main, sequence);
            // The newest checkpoint is at index 0.
            Assert.Same(amperometry, main.CheckPointModel[0]);
            Assert.Equal(ModelFixture.Points * 3, amperometry.RawRegisterData.Count);
            AssertSeries(points, amperometry.GraphXValue);
            // Here the floats carry no 900 offset: float 0 of point p is p, and float 1 is p +
            // 0.1.
            AssertSeries(points.Select(p => p + 0.1), amperometry.GraphYValue.Single());
            // The first field shows the point count.
            Assert.Equal(ModelFixture.Points.ToString(), main.LatestData.GraphFieldValues[0]);
            Assert.False(main.DeviceCommunicationHandler.IsMeasuring);
        }

        [Fact]
        public void AbortStopsARun()
        {
            MainModel main = new MainModel();
            // LongPort is used so the run is still going when its first data arrives, which the
            // test waits up to 10 s for.
            Assert.True(main.DeviceCommunicationHandler.ChangePort(ModelFixture.LongPort));
            Assert.True(main.SequenceNewTry(main.SequenceDetails).Key >= 0);
            CheckpointModel checkpoint = main.CreateNewCheckpoint(new MeasurementSequence(main.SequenceDetails, true));
            Assert.True(SpinWait.SpinUntil(() => checkpoint.RawRegisterData.Count > 0, 10000));

            main.AbortMeasurementInProgress();
            // The abort clears IsMeasuring at once.
            Assert.False(main.DeviceCommunicationHandler.IsMeasuring);
            // Gives data already in flight 500 ms to land, then checks that no more arrives over
            // the next second.
            Thread.Sleep(500);
            int count = checkpoint.RawRegisterData.Count;
            Thread.Sleep(1000);
            Assert.Equal(count, checkpoint.RawRegisterData.Count);
        }

        [Fact]
        public void SequenceNewTryFailsWithoutPortOrTechnique()
        {
            MainModel main = new MainModel();
            // A port that does not exist gives false, and SequenceNewTry then returns a negative
            // key with "Not connected".
            Assert.False(main.DeviceCommunicationHandler.ChangePort("/dev/ttyS89"));
            KeyValuePair<int, string> result = main.SequenceNewTry(main.SequenceDetails);
            Assert.True(result.Key < 0);
            Assert.Equal("Not connected", result.Value);
            Assert.False(main.DeviceCommunicationHandler.IsMeasuring);

            Assert.True(main.DeviceCommunicationHandler.ChangePort(ModelFixture.Port));
            // Index 1 of the default sequence is Cyclic Voltammetry, so no technique is left.
            main.SequenceDetails.CurrentSequence.RemoveAt(1);
            main.SequenceDetails.FindCurrentMeasurementTechnique();
            result = main.SequenceNewTry(main.SequenceDetails);
            Assert.True(result.Key < 0);
            Assert.Equal("No measurement technique in sequence", result.Value);
        }

        [Fact]
        public void GetRegisterSequenceWritesTheConverterValuesIntoTheRegisterMap()
        {
            MainModel main = new MainModel();
            long[][] rows = main.GetRegisterSequence(main.SequenceDetails);

            Assert.Equal(54, rows.Length);
            foreach (RegisterMap register in main.RegisterDetails.Values)
            {
                // row[1] is a value and the low 12 bits of row[2] are the address. The last row
                // for an address is the one the map must hold, and Last throws if a map register
                // has no row.
                long[] last = rows.Last(row => (row[2] & 0xFFF) == register.Address);
                Assert.Equal(last[1], register.RegisterValue);
            }
        }

        [Fact]
        public void CheckpointsAndPortWrittenWithTheParserAreReadBackByANewModel()
        {
            MainModel main = new MainModel();
            Assert.True(main.DeviceCommunicationHandler.ChangePort(ModelFixture.Port));
            MMRRegister mmr = (MMRRegister)main.SequenceDetails.GetNewToolRegisterMapFromToolBox("MMR Register", false);
            // A non-default value for register 1, to show that register contents survive writing
            // and reading.
            mmr.RegisterList[1].RegisterValue = 0x12345;
            main.SequenceDetails.CurrentSequence.Add(mmr);
            CheckpointModel written = Measure(main, main.SequenceDetails);

            try
            {
                // The files are written to the current folder under the names a new MainModel
                // reads at construction.
                File.WriteAllText("Checkpoints.json", main.jsonParser.ObjectToString(main.CheckPointModel, typeof(List<CheckpointModel>)));
                File.WriteAllText("Config.json", main.jsonParser.ObjectToString(new Configuration { COMPort = ModelFixture.Port }, typeof(Configuration)));
                MainModel reader = new MainModel();
                Assert.Equal(ModelFixture.Port, reader.Configurations.COMPort);

                // Single: the shared folder held no other checkpoints.
                CheckpointModel read = reader.CheckPointModel.Single();
                Assert.Equal(written.CheckpointName, read.CheckpointName);
                Assert.Equal(written.RawRegisterData, read.RawRegisterData);
                Assert.Equal(written.GraphXValue, read.GraphXValue);
                Assert.Equal(Names(written.MeasurementSequence.CurrentSequence), Names(read.MeasurementSequence.CurrentSequence));
                Assert.IsType<CyclicVoltammetry>(read.MeasurementSequence.CurrentSequence[1]);
                RegisterMap register = ((MMRRegister)read.MeasurementSequence.CurrentSequence.Last()).RegisterList[1];
                Assert.Equal(0x12345, register.RegisterValue);
                // Reading links each field back to its own register object.
                Assert.Same(register, register.Fields[0].RegisterReference);

                // Loading the read sequence restores its technique and graph types in the new
                // model.
                reader.CreateNewSequenceFromCheckPoint(read.MeasurementSequence);
                Assert.Equal("Cyclic Voltammetry", reader.SequenceDetails.CurrentMeasurementTechnique);
                Assert.Equal(new[] { "CV Response", "Current vs Voltage" }, reader.LatestData.GraphTypeList);
            }
            finally
            {
                // Deleted so later models in the shared folder start without them.
                File.Delete("Checkpoints.json");
                File.Delete("Config.json");
            }
        }
    }
}
