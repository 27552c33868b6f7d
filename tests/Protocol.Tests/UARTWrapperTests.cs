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
            Assert.True(uart.OpenConnection(BoardFixture.Port));
            Assert.Equal("1234", uart.Version);
            uart.CloseConnection();
        }

        [Fact]
        public void OpenConnection_NobodyAnswers_ReturnsFalseWithFailure()
        {
            UARTWrapper uart = new UARTWrapper();

            Assert.False(uart.OpenConnection(BoardFixture.SilentPort));
            Assert.Equal(FeedBackType.Failure, uart.FeedbackOfActions.FeedbackType);
            uart.CloseConnection();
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
            Assert.Equal(handler.GetOptionsFromSequenceSpec(spec).Encode(), File.ReadAllBytes(board.OptionsFile));
            Assert.True(uart.StartMeasurement());
            for (int reads = 0; reads < 20; reads++)
            {
                Assert.True(uart.ReadFIFOResults(out results));
                if (results != null)
                {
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

            IEnumerable<float> expected = Enumerable.Range(0, BoardFixture.Points * floatsPerPoint)
                .Select(i => (float)(100.0 * (int)technique + i / floatsPerPoint + i % floatsPerPoint / 10.0));
            Assert.Equal(expected, values);
        }

        [Theory]
        [InlineData("Square Wave Volt.", MeasurementTechnique.SquareWaveVoltammetry)]
        public void GetTechniqueAtIndex_MapsAVoltAliasStep(string stepName, MeasurementTechnique expected)
        {
            SequenceSpec.SequenceSpec spec = Sequence("Cell On");
            spec.SequenceSteps.Add(Sequence(stepName).SequenceSteps[0]);

            Assert.Equal(expected, new FirmwareAPI().GetTechniqueAtIndex(spec, 1));
        }

        private static SequenceSpec.SequenceSpec Sequence(string stepName)
        {
            SubToolValues gain = new SubToolValues { SubToolName = "PGA Gain Select", SubToolValue = "32126", SubToolUIValue = "32126" };
            return new SequenceSpec.SequenceSpec
            {
                SequenceSteps = new List<SequenceStep> { new SequenceStep { StepName = stepName, StepValues = new List<SubToolValues> { gain } } }
            };
        }
    }
}
