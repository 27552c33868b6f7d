/*
 * Drives UARTWrapper against board scripts on serial ports: opening and reading the version,
 * failure paths, other answer framings, and a full define, start, poll, read and terminate run
 * whose floats are checked against a formula. xUnit shares one BoardFixture across the class, so
 * the boards on Port and SilentPort and the options file are common to every test. Tests that need
 * other board behaviour start a board on OtherPort, which the fixture stops when the tests are
 * done. Raw FIFO words become floats by passing through FirmwareResults, which pairs them, and
 * then FirmwareAPI.RawDataExtractFloats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceCommunication;
using SequenceSpec;
using TargetInterface;
using Technique.Common;
using Technique.Electrocardiogram;
using Technique.FourWireImpedance;
using Utilities.Feedback;
using Xunit;

namespace Protocol.Tests
{
    public class UARTWrapperTests : IClassFixture<BoardFixture>
    {
        private readonly BoardFixture board;

        public UARTWrapperTests(BoardFixture board)
        {
            this.board = board;
        }

        [Fact]
        public void OpenConnection_ReadsTheFirmwareVersion()
        {
            UARTWrapper uart = new UARTWrapper();

            Assert.Contains(BoardFixture.Port, uart.GetSerialPortNames());
            // OpenConnection must succeed before Version holds what the board reported, so the two
            // asserts depend on this order.
            Assert.True(uart.OpenConnection(BoardFixture.Port));
            Assert.Equal("1234", uart.Version);
            uart.CloseConnection();
        }

        [Fact]
        public void OpenConnection_NobodyAnswers_ReturnsFalseWithFailure()
        {
            UARTWrapper uart = new UARTWrapper();

            // The SilentPort pty has no reader on the other end, so the open gets no answer and
            // must fail with Failure feedback; CloseConnection is still called afterwards.
            Assert.False(uart.OpenConnection(BoardFixture.SilentPort));
            Assert.Equal(FeedBackType.Failure, uart.FeedbackOfActions.FeedbackType);
            uart.CloseConnection();
        }

        /// <summary>
        /// A board that opens its answer with two markers is read; a status-only frame is a failed command.
        /// </summary>
        [Theory]
        [InlineData("--markers 2", true)]
        [InlineData("--short", false)]
        public void OpenConnection_OtherFraming_GivesTheCommandResult(string boardOptions, bool expected)
        {
            // Each theory row starts a board on OtherPort with its own framing option; the
            // fixture's Dispose stops it.
            BoardScript.Run("start " + BoardFixture.OtherPort + " " + boardOptions);
            UARTWrapper uart = new UARTWrapper();

            Assert.Equal(expected, uart.OpenConnection(BoardFixture.OtherPort));
            uart.CloseConnection();
        }

        [Fact]
        public void DefineMeasurementSequence_HandlerNotFound_FailsWithoutSending()
        {
            UARTWrapper uart = new UARTWrapper();
            string json;

            // Deleting the options file first means its absence at the end shows that no DEFINE
            // reached the board.
            File.Delete(board.OptionsFile);
            Assert.True(uart.OpenConnection(BoardFixture.Port));
            // The test expects no handler for MeasurementTechnique.Impedance, so the call must
            // return false before anything is sent.
            Assert.False(uart.DefineMeasurementSequence(Sequence("Impedance"), MeasurementTechnique.Impedance, out json));
            Assert.Equal(FeedBackType.Failure, uart.FeedbackOfActions.FeedbackType);
            uart.CloseConnection();
            Assert.False(File.Exists(board.OptionsFile));
        }

        [Fact]
        public void IsMeasurementComplete_StatusFails_ReturnsFalseNotComplete()
        {
            UARTWrapper uart = new UARTWrapper();
            bool complete;

            Assert.True(uart.OpenConnection(BoardFixture.Port));
            // Closing before the query makes the status request fail; the out flag must then read
            // false.
            uart.CloseConnection();
            Assert.False(uart.IsMeasurementComplete(out complete));
            Assert.False(complete);
        }

        /// <summary>
        /// The stand-in answers BUSY while more points remain; the first two points (2 floats each) come with it.
        /// </summary>
        [Fact]
        public void ReadFIFOResults_BusyWithData_GivesTheData()
        {
            BoardScript.Run("start " + BoardFixture.OtherPort + " --points 5 --per-answer 2 --busy");
            UARTWrapper uart = new UARTWrapper();
            long[] results;

            Assert.True(uart.OpenConnection(BoardFixture.OtherPort));
            Assert.True(uart.StartMeasurement());
            // The first read brings two points of two floats each; the expected 0, 0.1, 1, 1.1 fit
            // the formula below with a technique id of 0: point 0 gives 0 and 0.1, and point 1
            // gives 1 and 1.1.
            Assert.True(uart.ReadFIFOResults(out results));
            uart.CloseConnection();
            Assert.NotNull(results);
            Assert.Equal(new[] { 0f, 0.1f, 1f, 1.1f }, new FirmwareAPI().RawDataExtractFloats(new FirmwareResults(results.ToList(), true).Fifoelements));
        }

        [Fact]
        public void FirmwareResults_OddWordCount_PairsTheWholeWords()
        {
            // Words 1, 2 and 3: 1 and 2 are combined as the low and high 16 bits, giving 1 + (2 <<
            // 16) = 131073. The lone 3 has no partner and is dropped.
            Assert.Equal(new List<long> { 1 + (2L << 16) }, new FirmwareResults(new List<long> { 1, 2, 3 }, true).Fifoelements);
        }

        /// <summary>
        /// Define, start, poll and read a whole measurement; the stand-in sends float k of point p as
        /// 100 * technique id + p + k / 10. "32126" (0x7D7E) puts both special bytes into the options.
        /// </summary>
        [Theory]
        [InlineData(MeasurementTechnique.Electrocardiogram, "Electrocardiogram", typeof(ElectrocardiogramHandler), 2)]
        [InlineData(MeasurementTechnique.FourWireImpedance, "Four Wire Impedance", typeof(FourWireImpedanceHandler), 6)]
        public void Measurement_GivesBackTheFloatsTheBoardSent(MeasurementTechnique technique, string stepName, Type handlerType, int floatsPerPoint)
        {
            SequenceSpec.SequenceSpec spec = Sequence(stepName);
            UARTWrapper uart = new UARTWrapper();
            FirmwareAPI api = new FirmwareAPI();
            List<float> values = new List<float>();
            string json;
            bool complete;
            long[] results;

            Assert.True(uart.OpenConnection(BoardFixture.Port));
            Assert.True(uart.DefineMeasurementSequence(spec, technique, out json));
            MeasurementHandlerBase handler = (MeasurementHandlerBase)Activator.CreateInstance(handlerType);
            // A handler rebuilt from the same spec must encode byte for byte what the board wrote
            // to OptionsFile on DEFINE, so the wrapper must send the options unchanged, gain value
            // included.
            Assert.Equal(handler.GetOptionsFromSequenceSpec(spec).Encode(), File.ReadAllBytes(board.OptionsFile));
            Assert.True(uart.StartMeasurement());
            // The bound is 20 rounds; with 5 points at 2 per answer the data comes in three reads,
            // so the bound only ends a run that never reports completion.
            for (int reads = 0; reads < 20; reads++)
            {
                Assert.True(uart.ReadFIFOResults(out results));
                // A read that brought no data gives null and adds nothing.
                if (results != null)
                {
                    // The second FirmwareResults argument is true only for the first read (reads
                    // == 0).
                    values.AddRange(api.RawDataExtractFloats(new FirmwareResults(results.ToList(), reads == 0).Fifoelements));
                }
                Assert.True(uart.IsMeasurementComplete(out complete));
                if (complete)
                {
                    break;
                }
            }
            Assert.True(uart.TerminateMeasurement());
            uart.CloseConnection();

            // Float i belongs to point i / floatsPerPoint and has index i % floatsPerPoint; for
            // Electrocardiogram (id 7, 2 per point), i = 3 gives 700 + 1 + 0.1 = 701.1, cast to
            // float to match the single-precision values read back.
            IEnumerable<float> expected = Enumerable.Range(0, BoardFixture.Points * floatsPerPoint)
                .Select(i => (float)(100.0 * (int)technique + i / floatsPerPoint + i % floatsPerPoint / 10.0));
            Assert.Equal(expected, values);
        }

        [Theory]
        [InlineData("Square Wave Volt.", MeasurementTechnique.SquareWaveVoltammetry)]
        public void GetTechniqueAtIndex_MapsAVoltAliasStep(string stepName, MeasurementTechnique expected)
        {
            SequenceSpec.SequenceSpec spec = Sequence("Cell On");
            // The spec gets two steps, "Cell On" at index 0 and the alias step at 1, so index 1
            // must resolve to the second step and not the first.
            spec.SequenceSteps.Add(Sequence(stepName).SequenceSteps[0]);

            Assert.Equal(expected, new FirmwareAPI().GetTechniqueAtIndex(spec, 1));
        }

        private static SequenceSpec.SequenceSpec Sequence(string stepName)
        {
            // This is the only subtool; its value 32126 is the one described in the measurement
            // test's summary.
            SubToolValues gain = new SubToolValues { SubToolName = "PGA Gain Select", SubToolValue = "32126", SubToolUIValue = "32126" };
            return new SequenceSpec.SequenceSpec
            {
                SequenceSteps = new List<SequenceStep> { new SequenceStep { StepName = stepName, StepValues = new List<SubToolValues> { gain } } }
            };
        }
    }
}
