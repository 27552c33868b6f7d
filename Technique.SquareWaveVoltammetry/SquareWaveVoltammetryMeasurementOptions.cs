/*
 * Holds square wave voltammetry parameters and serialises them into a byte list, with a layout
 * that depends on a variant read from settings at construction. The constructor adds the byte
 * widths of that variant's fields to the inherited _size. For the non-MeasureWare variant it also
 * fills in defaults. Encode appends base bytes and then the same set of fields. ResultsOffset
 * gives each value's position within the five-float result records read by the handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Technique.Common;
using Technique.SquareWaveVoltammetry.Properties;

namespace Technique.SquareWaveVoltammetry
{
    public class SquareWaveVoltammetryMeasurementOptions : MeasurementOptions
    {
        /// <summary>
        /// The field widths depend only on their types, so _size can be computed before any values
        /// are set.
        /// </summary>
        public SquareWaveVoltammetryMeasurementOptions() : base(MeasurementTechnique.SquareWaveVoltammetry)
        {
            variant = (TechniqueVariant)Settings.Default.TechniqueVariant;

            if (variant == TechniqueVariant.MeasureWare)
            {
                int squareWaveVoltammetryMeasurementOptionsSize = 0;
                // BitConverter gives 4 bytes for each int and float. Three ints and six floats add
                // 36 bytes to the base size, the same fields Encode writes for this variant.
                squareWaveVoltammetryMeasurementOptionsSize = _size + BitConverter.GetBytes(Channel).Length +
                BitConverter.GetBytes(CurrentRange).Length +
                BitConverter.GetBytes(RampStart).Length +
                BitConverter.GetBytes(RampPeak).Length +
                BitConverter.GetBytes(RampStep).Length +
                BitConverter.GetBytes(SquareWaveFreq).Length +
                BitConverter.GetBytes(SquareWaveAmp).Length +
                BitConverter.GetBytes(PostMeasureShdn).Length +
                BitConverter.GetBytes(Equilibration).Length;

                _size = squareWaveVoltammetryMeasurementOptionsSize;
            }
            else
            {
                int squareWaveVoltammetryMeasurementOptionsSize = 0;
                squareWaveVoltammetryMeasurementOptionsSize = _size;

                // Sixteen fields, all uint or float at 4 bytes each, add 64 bytes. Any field added
                // to Encode must also be counted here to keep _size matching.
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(RampStart).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(RampPeak).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(RampStep).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(Bidirectional).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(QuietTimes).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(MaxCurrentmA).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(RcalVal).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(VzeroStart).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(VzeroPeak).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(AdcPgaGain).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(ADCRefVolt).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(LpTiaRl).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(SquareWaveFreq).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(SquareWaveAmp).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(AdcPositiveInput).Length;
                squareWaveVoltammetryMeasurementOptionsSize += BitConverter.GetBytes(AdcNegativeInput).Length;

                _size = squareWaveVoltammetryMeasurementOptionsSize;

                // Defaults for the non-MeasureWare variant, kept when a sequence leaves a name
                // out. The MeasureWare fields have no defaults here and stay at zero unless the
                // sequence sets them.
                RampStart = -1000;
                RampPeak = 1000;
                RampStep = 2.148f;
                Bidirectional = 0;
                QuietTimes = 0.001f;
                MaxCurrentmA = 9;
                RcalVal = 200f;
                VzeroStart = 1300;
                VzeroPeak = 1300;
                AdcPgaGain = 0;
                ADCRefVolt = 1820;
                LpTiaRl = 4;
                SquareWaveFreq = 50;
                SquareWaveAmp = 5;
                AdcPositiveInput = 33;
                AdcNegativeInput = 2;
            }
        }

        /// <summary>
        /// Both variants use the ramp and square-wave fields. Channel, CurrentRange,
        /// PostMeasureShdn and Equilibration are written only for MeasureWare, and the rest only
        /// for the other variant.
        /// </summary>
        public int Channel { get; set; }
        public int CurrentRange { get; set; }
        public uint Bidirectional { get; set; }
        public float RampStart { get; set; }
        public float RampPeak { get; set; }
        public float RampStep { get; set; }
        public float SquareWaveFreq { get; set; }
        public float SquareWaveAmp { get; set; }
        public int PostMeasureShdn { get; set; }
        public float Equilibration { get; set; }
        public float MaxCurrentmA { get; set; }
        public float RcalVal { get; set; }
        public float VzeroStart { get; set; }
        public float VzeroPeak { get; set; }
        public uint AdcPgaGain { get; set; }
        public float ADCRefVolt { get; set; }
        public float QuietTimes { get; set; }
        public uint LpTiaRl { get; set; }
        public uint AdcPositiveInput { get; set; }
        public uint AdcNegativeInput { get; set; }

        /// <summary>
        /// Appends each field's bytes after the base encoding, in the machine's byte order as
        /// BitConverter gives it. Reordering these lines changes the byte layout.
        /// </summary>
        public override List<byte> Encode()
        {
            List<byte> encoding = base.Encode();

            if (variant == TechniqueVariant.MeasureWare)
            {
                encoding.AddRange(BitConverter.GetBytes(Channel));
                encoding.AddRange(BitConverter.GetBytes(CurrentRange));
                encoding.AddRange(BitConverter.GetBytes(RampStart));
                encoding.AddRange(BitConverter.GetBytes(RampPeak));
                encoding.AddRange(BitConverter.GetBytes(RampStep));
                encoding.AddRange(BitConverter.GetBytes(SquareWaveFreq));
                encoding.AddRange(BitConverter.GetBytes(SquareWaveAmp));
                encoding.AddRange(BitConverter.GetBytes(PostMeasureShdn));
                encoding.AddRange(BitConverter.GetBytes(Equilibration));
            }
            else
            {
                encoding.AddRange(BitConverter.GetBytes(RampStart));
                encoding.AddRange(BitConverter.GetBytes(RampPeak));
                encoding.AddRange(BitConverter.GetBytes(RampStep));
                encoding.AddRange(BitConverter.GetBytes(Bidirectional));
                encoding.AddRange(BitConverter.GetBytes(QuietTimes));
                encoding.AddRange(BitConverter.GetBytes(MaxCurrentmA));
                encoding.AddRange(BitConverter.GetBytes(RcalVal));
                encoding.AddRange(BitConverter.GetBytes(VzeroStart));
                encoding.AddRange(BitConverter.GetBytes(VzeroPeak));
                encoding.AddRange(BitConverter.GetBytes(AdcPgaGain));
                encoding.AddRange(BitConverter.GetBytes(ADCRefVolt));
                encoding.AddRange(BitConverter.GetBytes(LpTiaRl));
                encoding.AddRange(BitConverter.GetBytes(SquareWaveFreq));
                encoding.AddRange(BitConverter.GetBytes(SquareWaveAmp));
                encoding.AddRange(BitConverter.GetBytes(AdcPositiveInput));
                encoding.AddRange(BitConverter.GetBytes(AdcNegativeInput));
            }

            return encoding;
        }

        /// <summary>
        /// Fixed at construction, so a later settings change does not alter how an existing
        /// instance encodes.
        /// </summary>
        private TechniqueVariant variant;
    }

    /// <summary>
    /// Position of each value within one five-float result record of the non-MeasureWare layout.
    /// </summary>
    public enum ResultsOffset
    {
        Current = 0,
        Stimulus = 1,
        SampleTime = 2,
        SampleNo = 3,
        SamplePeriod = 4
    }
}
