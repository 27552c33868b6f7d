/*
 * Checks each technique handler without a board. A handler is created by reflection from its
 * technique name and fed a SequenceSpec built from compact text. Its DEFINE bytes, feedback and
 * graph output are then compared with expected values. Spec turns "Name=Value|UIValue" text into a
 * one-step sequence, Fields turns "f/i/u" tokens into the expected body bytes, and Numbers parses
 * float lists and plot columns. Record captures feedback only after it subscribes, so it is
 * attached before the handler runs. Load switches the thread to the invariant culture, so each
 * test calls Load before Fields or Numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SequenceSpec;
using Technique.Common;
using Utilities.Feedback;
using Xunit;

namespace Techniques.Tests
{
    /// <summary>
    /// Loads each technique handler by the name the device layer uses, then checks the DEFINE bytes it encodes from a
    /// sequence step and the graph data it makes from board floats. The handlers run with their default variant setting.
    /// </summary>
    public class TechniqueHandlerTests
    {
        /// <summary>
        /// A sequence with no steps; a fresh handler's encoding of it is the default that the
        /// null-sequence and unknown-subtool cases are compared against.
        /// </summary>
        static readonly SequenceSpec.SequenceSpec Empty = new SequenceSpec.SequenceSpec { SequenceSteps = new List<SequenceStep>() };

        /// <summary>Creates the handler as UARTWrapper does, or for the given TechniqueVariant member; number parsing then
        /// runs under the invariant culture.</summary>
        static MeasurementHandlerBase Load(string t, string variant = null)
        {
            // The setting stays on the test thread, so it also covers Fields and Numbers. Both
            // parse with the current culture, so "0.5" could fail or misread under a comma-decimal
            // culture without it.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // An assembly-qualified name; for example t = "Amperometry" gives
            // "Technique.Amperometry.AmperometryHandler, Technique.Amperometry". Because
            // throwOnError is true, an unknown name throws at once instead of returning null.
            Type type = Type.GetType($"Technique.{t}.{t}Handler, Technique.{t}", true);
            if (variant == null) return (MeasurementHandlerBase)Activator.CreateInstance(type);
            // The enum is looked up in the handler's own assembly, parsed from the member name and
            // passed to the handler's constructor.
            return (MeasurementHandlerBase)Activator.CreateInstance(type, Enum.Parse(type.Assembly.GetType($"Technique.{t}.TechniqueVariant", true), variant));
        }

        /// <summary>Every FeedbackOfActions the handler raises, in order, as UARTWrapper's PropertyChanged handler sees them.</summary>
        static List<Feedback> Record(MeasurementHandlerBase h)
        {
            var seen = new List<Feedback>();
            // FeedbackOfActions is read as each event fires, so the list keeps the value of that
            // moment; events raised before this subscription are not seen.
            h.PropertyChanged += (s, e) => { if (e.PropertyName == "FeedbackOfActions") seen.Add(((MeasurementHandlerBase)s).FeedbackOfActions); };
            return seen;
        }

        /// <summary>One step; subtools "Name=Value|UIValue;..." (a missing part is empty, so reading the wrong one fails; the
        /// last '=' ends the name).</summary>
        static SequenceSpec.SequenceSpec Spec(string step, string subtools) => new SequenceSpec.SequenceSpec
        {
            SequenceSteps = new List<SequenceStep> { new SequenceStep { StepName = step, StepValues = subtools.Split(';').Select(s =>
            {
                // "Start Frequency=|1000" gives the value "" and the UI value "1000". "Num Results
                // (-1 = inf)=4" splits at the last '=', giving the name "Num Results (-1 = inf)",
                // the value "4" and the UI value "". An entry with no '=' makes Remove(-1) throw.
                string[] v = s.Substring(s.LastIndexOf('=') + 1).Split('|');
                return new SubToolValues { SubToolName = s.Remove(s.LastIndexOf('=')), SubToolValue = v[0], SubToolUIValue = v.Length > 1 ? v[1] : "" };
            }).ToList() } }
        };

        /// <summary>Little-endian fields from "f1.5 i-1 u7" (float, int, uint); "f-0" is negative zero.</summary>
        static byte[] Fields(string fields) => fields.Split(' ').SelectMany(f =>
            f[0] == 'f' ? BitConverter.GetBytes(f == "f-0" ? -0f : float.Parse(f.Substring(1)))
            : f[0] == 'i' ? BitConverter.GetBytes(int.Parse(f.Substring(1))) : BitConverter.GetBytes(uint.Parse(f.Substring(1)))).ToArray();

        /// <summary>
        /// Splits on single spaces only; two spaces in a row give an empty token, which
        /// double.Parse rejects.
        /// </summary>
        static double[] Numbers(string s) => s.Split(' ').Select(double.Parse).ToArray();

        /// <summary>
        /// Each row gives the technique name, its MeasurementTechnique id, the step name, the
        /// subtools and the expected body fields. It then gives the graph id, the count of earlier
        /// samples, the board floats, the expected labels, the columns (';' between columns, spaces
        /// between values) and the expected info pairs.
        /// </summary>
        [Theory]
        [InlineData("FourWireImpedance", 5, "Four Wire Impedance",
            "Sample Rate=25;Internal RTIA Selection=3;Transimpedance Amplifier Capacitance=8;Calibration Resistor=2000;Start Frequency=|1000;Stop Frequency=|5000;Points=|4;Logarithmic=1;Power Mode=1;Filter Level=131844;Hanning Window=0;DFT Number=10;Amplitude=|300;Enable=0;PGA Gain Select=2",
            "f25 i4 f2000 u1 u3 u0 u0 u7 f300 f0 f1000 u10 u2 u0 u2 u3 u4 u3 u8 u0 f1000 f5000 u4 u1",
            "Z (Mag+Phase)", 1, "100 -45 1000 500 0 2000 120 -30 1000 2500 1 2000",
            " Time (ms)|Magnitude (Ω)|Phase", "0.5 2.5;100 120;-45 -30", "Acquired Samples=3 / 4;Magnitude (Ω)=120.000;Phase=-30.000;Frequency (Hz)=1000")]
        [InlineData("ThreeWireImpedance", 4, "Three Wire Impedance",
            "Start Frequency=|200;Points=|5;Amplitude=|400;Enable=1;Stop Frequency=|20000;Logarithmic=1;Power Mode=1;Sample Rate=10;Internal RTIA Selection=2;Calibration Resistor=1000.7;Filter Level=131844;Hanning Window=0;DFT Number=9;PGA Gain Select=1;Reference Electrode=65540;Counter Electrode=32;Sense Electrode=1048592",
            "f10 i5 f1000 u32 u4 u16 u16 u1 u2 u1 u1 u27 f400 f-0 f200 u9 u2 u0 u1 u3 u4 u3 u1 f200 f20000 u5 u1",
            "Nyquist", 0, "10 60 200 0 0 100 2 -90 2000 100 1 100",
            "Real (Ω)|Imaginary", "5 0;8.6603 -2", "Acquired Samples=2 / 5;Magnitude (Ω)=2.000;Phase=-90.000;Frequency (Hz)=2000")]
        [InlineData("BioImpedance", 12, "Bio Impedance", "PlaceHolderValue1=|1.5;PlaceHolderValue2=|-2.25", "f1.5 f-2.25",
            "Current", 3, "1 1.25 3 2.5", "Time (s)|Current (μA)", "1 3;1.25 2.5", "Acquired Samples=5;Current (μA)=2.500;Time (s)=3")]
        [InlineData("BodyImpedance", 3, "Body Impedance",
            "Sample Rate=30;Internal RTIA Selection=4;Transimpedance Amplifier Capacitance=2;Calibration Resistor=1000.9;Start Frequency=|100;Stop Frequency=|10000;Points=|3;Logarithmic=0;Power Mode=1;Filter Level=131844;Hanning Window=1;DFT Number=8;Amplitude=|250;Enable=1;PGA Gain Select=1",
            "f30 i3 f1000 u1 u4 u0 u0 u7 f250 f-0 f100 u8 u2 u1 u1 u3 u4 u3 u2 u1 f100 f10000 u10 u0",
            "Body Z (Mag)", 0, "50 10 100 0 0 200 60 20 1000 200 1 200",
            "Frequency (Hz)|Magnitude (Ω)", "100 1000;50 60", "Acquired Samples=2 / 3;Magnitude (Ω)=60.000;Phase=20.000;Frequency (Hz)=1000")]
        [InlineData("OpenCircuitPotential", 1, "Open Circuit Potential", "Channel=2;Measure Interval=0.5;Post Measurement=1", "i2 f0.5 i1",
            "Potential", 0, "1 0.25 5 2 0.5 7.5", "Time (s)|Potential (mV)", "1 2;250 500", "Acquired Samples=2;Voltage=500.000 mV;Time (s)=2;VoltageRange=7.5 mV")]
        [InlineData("Amperometry", 0, "Amperometry",
            "Channel=1;WE Potential=|200;Operating Voltage=|600;Current Range=3;2 Electrode Mode=1;Measurement Interval=0.25;Post Measurement=2",
            "i1 f600 i3 f200 i1 f0.25 i2", "Current", 0, "1 0.5 10 2 0.75 20",
            "Time (s)|Current (μA)", "1 2;0.5 0.75", "Acquired Samples=2;Current=0.750 \u00b5A;Time (s)=2;CurrentRange=20.0 \u00b5A")]
        [InlineData("BatteryImpedance", 13, "Battery Impedance",
            "Start Frequency=|10;Points=|8;AC Amplitude=|100;DC Bias=|1500;Enable=1;Stop Frequency=|2000;Logarithmic=0;Calibration Resistor=100",
            "f20 i8 f100 u0 f100 f1500 f10 u11 u1 u1 u1 u0 u1 f10 f2000 u8 u0",
            "Battery Z (Mag)", 0, "3 -4 10 1000 0 500 6 -8 100 1500 1 500",
            " Time (ms)|Magnitude (Ω)", "1 1.5;5 10", "Acquired Samples=2 / 8;Real (mΩ)=6.000;Imaginary=-8.000;Frequency (Hz)=100")]
        [InlineData("ChronoAmperometry", 11, "Chrono Amperometry", "PlaceHolderValue1=|3;PlaceHolderValue2=|0.5", "f3 f0.5",
            "Current", 10, "2 0.125 4 0.375", "Time (s)|Current (μA)", "2 4;0.125 0.375", "Acquired Samples=12;Current (μA)=0.375;Time (s)=4")]
        [InlineData("CyclicVoltammetry", 9, "Cyclic Voltammetry",
            "RLoad=2;Initial Potential=-500;Final Potential=500;Step Potential=5;Scan Rate=100;Cycle Count=|2;Current Range=0.5;Calibration Resistor=1000;Quiet Time=0.5;VZero Start=1100;VZero Peak=1200;PGA Gain Select=1;ADC Reference Voltage=1800",
            "f-500 f500 f5 f100 i2 f0.5 f0.5 f1000 f1100 f1200 u1 f1800 u2",
            "CV Response", 0, "1500 -400 2000 0 50 2500 -300 4000 1 50",
            "Time (s)|Current (μA)|Stimulus (mV)", "2 4;1.5 2.5;-0.4 -0.3", "Results=2 / 400;Scan Time=10.00 s;Sample Period=50.00 ms")]
        [InlineData("Electrocardiogram", 7, "Electrocardiogram", "Filter Level=513;PGA Gain Select=3", "u3 u2 u1",
            "ECG", 0, "100 500000 -50 2500000", "Time (s)|ADC Code", "0.5 2.5;100 -50", "Acquired Samples=2;Time Elapsed (s)=2")]
        [InlineData("ElectrodermalActivity", 6, "Electrodermal Activity",
            "Scan Time=10;Sample Rate=8;Measurement Frequency=50;Sensor Board=2;Autoscale RTIA=1;Transimpedance Amplifier Resistance=12;Calibration Resistor=5000;DFT Number=3;Hanning Window=0;Resistor Baseline=10000;Real=100.5;Imaginary=-200.25",
            "u2 f8 i80 f5000 f50 f400 f825 u7 u12 u3 u0 u1 u26 u2 u10000 f100.5 f-200.25",
            "EDA Impedance", 0, "1500 0 50 250000 1 2 1600 0 50 500000 3 4",
            "Time (s)|Magnitude (Ω)", "0.25 0.5;1500 1600", "Acquired Samples=2;Magnitude (Ω)=1600;Freq (Hz)=50")]
        [InlineData("LinearSweepVoltammetry", 8, "Linear Sweep Voltammetry",
            "RLoad=3;Initial Potential=0;Final Potential=800;Step Potential=4;Scan Rate=400;Cycle Count=|0;Current Range=2;Calibration Resistor=500;Quiet Time=1;VZero Start=1000;VZero Peak=1400;PGA Gain Select=2;ADC Reference Voltage=1820",
            "f0 f800 f4 f400 i1 f1 f2 f500 f1000 f1400 u2 f1820 u3",
            "Current vs Voltage", 0, "2000000 100 5 0 2 3000000 200 10 1 2",
            "Stimulus (mV)|Current (mA)", "0.1 0.2;2 3", "Results=2 / 200;Scan Time=2.00 s;Sample Period=2.00 ms")]
        [InlineData("LinearSweepVoltammetry", 8, "Linear Sweep Voltammetry",
            "RLoad=3;Initial Potential=0;Final Potential=800;Step Potential=4;Scan Rate=400;Cycle Count=|0;Current Range=2;Calibration Resistor=500;Quiet Time=1;VZero Start=1000;VZero Peak=1400;PGA Gain Select=2;ADC Reference Voltage=1820",
            "f0 f800 f4 f400 i1 f1 f2 f500 f1000 f1400 u2 f1820 u3",
            "LSV Response", 0, "2000000 100 500 0 2 3000000 200 1000 1 2",
            "Time (s)|Current (mA)|Stimulus (mV)", "0.5 1;2 3;0.1 0.2", "Results=2 / 200;Scan Time=2.00 s;Sample Period=2.00 ms")]
        [InlineData("SquareWaveVoltammetry", 10, "Square Wave Voltammetry",
            "RLoad=1;Initial Potential=-200;Final Potential=200;Step Potential=2;Current Range=0.005;Bidirectional=1;Calibration Resistor=750;Quiet Time=0.25;VZero Start=1200;VZero Peak=1250;PGA Gain Select=4;ADC Reference Voltage=1700;Frequency=25;Amplitude=10;ADC Positive Input=30;ADC Negative Input=5",
            "f-200 f200 f2 u1 f0.25 f0.005 f750 f1200 f1250 u4 f1700 u1 f25 f10 u30 u5",
            "Current vs Index", 5, "12 50 3 0 0 -7.5 60 6 1 0",
            "Index|Current (nA)", "5 6;12 -7.5", "Acquired Samples=7;Current (μA)=-7.500;Time (s)=6")]
        public void HandlerEncodesItsStepAndPlotsBoardData(string t, int id, string step, string subtools, string fields,
            string graphId, int prevCount, string floats, string labels, string columns, string info)
        {
            MeasurementHandlerBase h = Load(t);
            List<Feedback> feedback = Record(h);
            SequenceSpec.SequenceSpec spec = Spec(step, subtools);

            byte[] body = Fields(fields);
            // The id must name the same enum member as t, so a row cannot pair a handler with
            // another technique's id.
            Assert.Equal(t, ((MeasurementTechnique)id).ToString());
            // The header is three ints: 1, the total length and the technique id; the 12 counts
            // the header itself. The Electrocardiogram body "u3 u2 u1" is 12 bytes, so its length
            // field is 24.
            byte[] header = BitConverter.GetBytes(1).Concat(BitConverter.GetBytes(12 + body.Length)).Concat(BitConverter.GetBytes(id)).ToArray();
            Assert.Equal(header.Concat(body), h.GetOptionsFromSequenceSpec(spec).Encode());
            Assert.DoesNotContain(feedback, f => f.FeedbackMessage.StartsWith("I don't understand"));

            // The earlier-sample count shows in the output. Chrono Amperometry starts at 10, gets
            // two points and reports "Acquired Samples=12". Square Wave starts at 5, so its index
            // column reads 5 and 6. Four Wire Impedance has 1 earlier sample plus 2 new ones,
            // giving "3 / 4", where 4 is the Points UI value.
            h.GetGraphData(new GraphPlotSettings(prevCount, graphId, spec, Numbers(floats).Select(d => (float)d).ToList()), out GraphPlotData gd);
            // Labels must match exactly, including the leading space of " Time (ms)" in the Four
            // Wire and Battery rows.
            Assert.Equal(labels.Split('|'), gd.PlotLabels);
            double[][] expected = columns.Split(';').Select(Numbers).ToArray();
            // Column count and lengths are checked before values, so a short column fails with a
            // clear count mismatch instead of an index error.
            Assert.Equal(expected.Length, gd.PlotValues.Length);
            for (int c = 0; c < expected.Length; c++)
            {
                Assert.Equal(expected[c].Length, gd.PlotValues[c].Length);
                // Values are compared to 4 decimal places, which absorbs float rounding in results
                // such as 8.6603 in the Three Wire row.
                for (int i = 0; i < expected[c].Length; i++) Assert.Equal(expected[c][i], gd.PlotValues[c][i], 4);
            }
            // Info labels and values are paired by position and joined as "label=value;...", so
            // their order and formatting, such as "120.000" or "0.750 µA", must match exactly.
            Assert.Equal(info, string.Join(";", gd.InfoLabels.Select((l, i) => l + "=" + gd.InfoValues[i])));
        }

        /// <summary>A handler made for the MeasureWare variant, whatever the setting says, encodes that variant's layout with the
        /// values it parsed.</summary>
        [Theory]
        [InlineData("ThreeWireImpedance", 4, "Three Wire Impedance",
            "Channel=1;Num Results (-1 = inf)=4;Measure Interval=0.5;Frequency=500;Amplitude (Pk-Pk)=30;Sensor Bias=100;Current Range=2;Power Mode=1",
            "u1 u2 i4 f0.5 u1 f30 f100 u12 u0 f500 f1000")]
        [InlineData("CyclicVoltammetry", 9, "Cyclic Voltammetry",
            "Channel=2;Initial Potential=-200;Peak Potential=600;Step Potential=4;Scan Rate=50;Current Range=3;Equilibration=1.5",
            "i2 f-200 f600 f4 f50 f1.5 i3")]
        public void HandlerMadeForAVariantEncodesThatVariant(string t, int id, string step, string subtools, string fields)
        {
            // Passing "MeasureWare" makes Load call the constructor that takes the variant.
            MeasurementHandlerBase h = Load(t, "MeasureWare");
            List<Feedback> feedback = Record(h);
            byte[] body = Fields(fields);
            // The header has the same layout; the Cyclic Voltammetry body has seven 4-byte fields,
            // 28 bytes, so its length field is 40.
            byte[] header = BitConverter.GetBytes(1).Concat(BitConverter.GetBytes(12 + body.Length)).Concat(BitConverter.GetBytes(id)).ToArray();
            Assert.Equal(header.Concat(body), h.GetOptionsFromSequenceSpec(Spec(step, subtools)).Encode());
            // Stricter than the first theory: the handler may raise no feedback of any kind.
            Assert.Empty(feedback);
        }

        /// <summary>The MeasureWare three-wire graph spans and counts the "Num Results" samples asked for.</summary>
        [Fact]
        public void ThreeWireImpedanceMeasureWareGraphSpansItsResults()
        {
            MeasurementHandlerBase h = Load("ThreeWireImpedance", "MeasureWare");
            // The 12 floats are two points of six, so the time column is 0 and 1. The window of 4
            // comes from "Num Results (-1 = inf)=4" even though only two points arrived, and the
            // info shows "2 / 4".
            var gs = new GraphPlotSettings(0, "Impedance (Mag)", Spec("Three Wire Impedance", "Num Results (-1 = inf)=4"),
                Numbers("10 -30 500 0 0 1000 20 -40 500 1000 1 1000").Select(d => (float)d).ToList());
            h.GetGraphData(gs, out GraphPlotData gd);
            Assert.Equal(new[] { "Time (ms)", "Magnitude (Ω)" }, gd.PlotLabels);
            Assert.Equal(4, gd.WindowSize);
            Assert.Equal(new double[] { 0, 1 }, gd.PlotValues[0]);
            Assert.Equal("2 / 4", gd.InfoValues[0]);
        }

        /// <summary>labels null: the handler throws ArgumentException; otherwise the columns it makes, all left at zero.</summary>
        [Theory]
        [InlineData("FourWireImpedance", null)]
        [InlineData("BodyImpedance", null)]
        [InlineData("ElectrodermalActivity", null)]
        [InlineData("ThreeWireImpedance", "")]
        [InlineData("CyclicVoltammetry", "")]
        [InlineData("LinearSweepVoltammetry", "")]
        [InlineData("SquareWaveVoltammetry", "")]
        [InlineData("BatteryImpedance", "Real (mΩ)|Imaginary")]
        public void UnknownGraphIdThrowsOrPlotsNothing(string t, string labels)
        {
            MeasurementHandlerBase h = Load(t);
            // The floats 1 to 30 give the handler data to work on, so any all-zero output comes
            // from the unknown graph id and not from empty input.
            var gs = new GraphPlotSettings(0, "Unknown", Empty, Enumerable.Range(1, 30).Select(i => (float)i).ToList());
            if (labels == null)
            {
                Assert.Throws<ArgumentException>(() => h.GetGraphData(gs, out _));
                return;
            }
            h.GetGraphData(gs, out GraphPlotData gd);
            // RemoveEmptyEntries turns "" into no labels, so those handlers must return an empty
            // label array.
            Assert.Equal(labels.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), gd.PlotLabels);
            // Wherever PlotValues has columns, every value in them must be 0.
            Assert.All(gd.PlotValues, c => Assert.All(c, v => Assert.Equal(0, v)));
        }

        /// <summary>
        /// Each row names the FeedbackType member, compared by its ToString, that the handler
        /// raises for a null sequence; the names differ from handler to handler.
        /// </summary>
        [Theory]
        [InlineData("FourWireImpedance", "FeedbackDebug")]
        [InlineData("ThreeWireImpedance", "Error")]
        [InlineData("BioImpedance", "Ok")]
        [InlineData("BodyImpedance", "Error")]
        [InlineData("OpenCircuitPotential", "INFO")]
        [InlineData("Amperometry", "Operation")]
        [InlineData("BatteryImpedance", "Error")]
        [InlineData("ChronoAmperometry", "Information")]
        [InlineData("CyclicVoltammetry", "Error")]
        [InlineData("Electrocardiogram", "Failed")]
        [InlineData("ElectrodermalActivity", "WARNING")]
        [InlineData("LinearSweepVoltammetry", "Info")]
        [InlineData("SquareWaveVoltammetry", "Error")]
        public void NullSequenceIsReportedAndGivesDefaults(string t, string type)
        {
            MeasurementHandlerBase h = Load(t);
            List<Feedback> feedback = Record(h);
            // Record was attached first, so feedback[0] is the first event this null call raised.
            MeasurementOptions options = h.GetOptionsFromSequenceSpec(null);
            Assert.Equal(type, feedback[0].FeedbackType.ToString());
            Assert.Equal("No sequence was available.", feedback[0].FeedbackMessage);
            // Chrono Amperometry returns no options for a null sequence. Every other handler must
            // return the same bytes as a newly loaded handler given Empty, so no state left by the
            // null call can affect the comparison.
            if (t == "ChronoAmperometry") Assert.Null(options);
            else Assert.Equal(Load(t).GetOptionsFromSequenceSpec(Empty).Encode(), options.Encode());
        }

        /// <summary>type null: ignored silently. Names of the other variant are unknown to the ThreeWireImpedance, Amperometry, CyclicVoltammetry and SquareWaveVoltammetry defaults.</summary>
        [Theory]
        [InlineData("FourWireImpedance", "Four Wire Impedance", "Bogus", "FeedbackError")]
        [InlineData("ThreeWireImpedance", "Three Wire Impedance", "Frequency", "Warning")]
        [InlineData("BioImpedance", "Bio Impedance", "Bogus", null)]
        [InlineData("BodyImpedance", "Body Impedance", "Bogus", "Warning")]
        [InlineData("OpenCircuitPotential", "Open Circuit Potential", "Bogus", null)]
        [InlineData("Amperometry", "Amperometry", "RLoad", null)]
        [InlineData("BatteryImpedance", "Battery Impedance", "Bogus", "Warning")]
        [InlineData("ChronoAmperometry", "Chrono Amperometry", "Bogus", null)]
        [InlineData("CyclicVoltammetry", "Cyclic Voltammetry", "Channel", "Error")]
        [InlineData("Electrocardiogram", "Electrocardiogram", "Bogus", null)]
        [InlineData("ElectrodermalActivity", "Electrodermal Activity", "Bogus", "ERROR")]
        [InlineData("LinearSweepVoltammetry", "Linear Sweep Volt.", "Bogus", "Warning")]
        [InlineData("SquareWaveVoltammetry", "Square Wave Voltammetry", "Ramp Start", null)]
        public void UnknownSubToolIsReportedOrIgnored(string t, string step, string subtool, string type)
        {
            // A fresh handler with Record attached before the call, so only feedback from this
            // spec is seen.
            MeasurementHandlerBase h = Load(t);
            List<Feedback> feedback = Record(h);
            // The entry "7|8" gives SubToolValue "7" and the UI value "8", which the expected
            // message shows as (7)(8).
            MeasurementOptions options = h.GetOptionsFromSequenceSpec(Spec(step, subtool + "=7|8"));
            string message = $"I don't understand \"{subtool}\" in \"{step}\" with value (7)(8).";
            // With ?., FirstOrDefault yields null when no matching message was raised, so a row
            // whose type is null asserts silence for that subtool.
            Assert.Equal(type, feedback.FirstOrDefault(f => f.FeedbackMessage == message)?.FeedbackType.ToString());
            // Whatever feedback it raises, an unknown subtool must leave the encoding equal to the
            // defaults from Empty.
            Assert.Equal(Load(t).GetOptionsFromSequenceSpec(Empty).Encode(), options.Encode());
        }
    }
}
