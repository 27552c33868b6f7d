/*
 * Builds the option block for a linear sweep voltammetry run and serializes it after the base
 * class's bytes. The constructor adds each value's encoded width to the inherited _size and then
 * sets defaults, and Encode appends the same thirteen values in the same order. The size sum and
 * the Encode sequence must stay in step, so a new field needs a line in both.
 */
using System;
using System.Collections.Generic;

using Technique.Common;
namespace Technique.LinearSweepVoltammetry
{
    /// <summary>
    /// Options of the linear sweep voltammetry technique, packed for the firmware.
    /// </summary>
	public class LinearSweepVoltammetryMeasurementOptions : MeasurementOptions
	{
		public LinearSweepVoltammetryMeasurementOptions()
			: base(MeasurementTechnique.LinearSweepVoltammetry)
		{
            // Widths depend only on the property types, not their values, so summing them before
            // the defaults are assigned gives the same result: all thirteen are 4-byte types
            // (float, int, uint), adding 13 × 4 = 52 bytes.
            _size += BitConverter.GetBytes(InitialPotentialmV).Length;
            _size += BitConverter.GetBytes(FinalPotentialmV).Length;
            _size += BitConverter.GetBytes(StepPotentialmV).Length;
            _size += BitConverter.GetBytes(ScanRatemVs).Length;
            _size += BitConverter.GetBytes(CycleCount).Length;
            _size += BitConverter.GetBytes(QuietTimes).Length;
            _size += BitConverter.GetBytes(MaxCurrentmA).Length;
			_size += BitConverter.GetBytes(RcalVal).Length;
			_size += BitConverter.GetBytes(VzeroStart).Length;
			_size += BitConverter.GetBytes(VzeroPeak).Length;
			_size += BitConverter.GetBytes(AdcPgaGain).Length;
			_size += BitConverter.GetBytes(ADCRefVolt).Length;
            _size += BitConverter.GetBytes(LpTiaRl).Length;
            InitialPotentialmV = -1000f;
            FinalPotentialmV = 1000f;
            StepPotentialmV = 2.148f;
            ScanRatemVs = 66.667f;
            // CycleCount is signed, so this default encodes as four 0xFF bytes.
            CycleCount = -1;
            QuietTimes = 0.001f;
            MaxCurrentmA = 9;
            RcalVal = 200;
            VzeroStart = 1300;
            VzeroPeak = 1300;
            AdcPgaGain = 0;
            ADCRefVolt = 1820;
            LpTiaRl = 4;
        }

        public float InitialPotentialmV { get; set; }
        /// <summary>
        /// Declared out of sequence but encoded last; declaration order has no effect on the byte
        /// layout.
        /// </summary>
        public uint LpTiaRl { get; set; }
        public float FinalPotentialmV { get; set; }
        public float StepPotentialmV { get; set; }
        public float ScanRatemVs { get; set; }
        public int CycleCount { get; set; }
        public float QuietTimes { get; set; }
        public float MaxCurrentmA { get; set; }
        public float RcalVal { get; set; }
        public float VzeroStart { get; set; }
        public float VzeroPeak { get; set; }
        public UInt32 AdcPgaGain { get; set; }
        public float ADCRefVolt { get; set; }

        /// <summary>
        /// Starts from the base encoding so its bytes come first, then appends each value in the
        /// host's byte order as BitConverter produces it; the append order alone defines the field
        /// offsets.
        /// </summary>
        public override List<byte> Encode()
		{
			List<byte> packed_options = base.Encode();

            packed_options.AddRange(BitConverter.GetBytes(InitialPotentialmV));
            packed_options.AddRange(BitConverter.GetBytes(FinalPotentialmV));
            packed_options.AddRange(BitConverter.GetBytes(StepPotentialmV));
            packed_options.AddRange(BitConverter.GetBytes(ScanRatemVs));
            packed_options.AddRange(BitConverter.GetBytes(CycleCount));
            packed_options.AddRange(BitConverter.GetBytes(QuietTimes));
            packed_options.AddRange(BitConverter.GetBytes(MaxCurrentmA));
            packed_options.AddRange(BitConverter.GetBytes(RcalVal));
            packed_options.AddRange(BitConverter.GetBytes(VzeroStart));
            packed_options.AddRange(BitConverter.GetBytes(VzeroPeak));
            packed_options.AddRange(BitConverter.GetBytes(AdcPgaGain));
            packed_options.AddRange(BitConverter.GetBytes(ADCRefVolt));
            packed_options.AddRange(BitConverter.GetBytes(LpTiaRl));
            return packed_options;
		}
	}
}
