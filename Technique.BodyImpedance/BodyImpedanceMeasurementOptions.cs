/*
 * Holds the settings for one body impedance measurement and turns them into bytes after the base
 * options. The constructor adds the byte count of every field to the inherited size and then
 * assigns the defaults. Encode writes the fields in that same order. Each field is a float, int or
 * uint, so each takes four bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Technique.Common;

namespace Technique.BodyImpedance
{
    public class BodyImpedanceMeasurementOptions : MeasurementOptions
    {
        /// <summary>
        /// The sizes depend only on the property types, not their values, so summing them before
        /// the defaults are assigned gives the same result. With 24 four-byte fields, this adds 96
        /// bytes to _size. A new field needs a line here and a matching line in Encode.
        /// </summary>
        public BodyImpedanceMeasurementOptions()
            : base(MeasurementTechnique.BodyImpedance)
        {
            _size += BitConverter.GetBytes(this.BiaODR).Length;
            _size += BitConverter.GetBytes(this.NumOfData).Length;
            _size += BitConverter.GetBytes(this.RcalVal).Length;
            _size += BitConverter.GetBytes(this.PwrMod).Length;
            _size += BitConverter.GetBytes(this.HstiaRtiaSel).Length;
            _size += BitConverter.GetBytes(this.ExcitBufGain).Length;
            _size += BitConverter.GetBytes(this.HsDacGain).Length;
            _size += BitConverter.GetBytes(this.HsDacUpdateRate).Length;
            _size += BitConverter.GetBytes(this.DacVoltPP).Length;
            _size += BitConverter.GetBytes(this.BiasVolt).Length;
            _size += BitConverter.GetBytes(this.SinFreq).Length;
            _size += BitConverter.GetBytes(this.DftNum).Length;
            _size += BitConverter.GetBytes(this.DftSrc).Length;
            _size += BitConverter.GetBytes(this.HanWinEn).Length;
            _size += BitConverter.GetBytes(this.ADCPgaGain).Length;
            _size += BitConverter.GetBytes(this.ADCSinc3Osr).Length;
            _size += BitConverter.GetBytes(this.ADCSinc2Osr).Length;
            _size += BitConverter.GetBytes(this.ADCAvgNum).Length;
            _size += BitConverter.GetBytes(this.CtiaSel).Length;
            _size += BitConverter.GetBytes(this.SweepEn).Length;
            _size += BitConverter.GetBytes(this.SweepStart).Length;
            _size += BitConverter.GetBytes(this.SweepStop).Length;
            _size += BitConverter.GetBytes(this.SweepPoints).Length;
            _size += BitConverter.GetBytes(this.SweepLog).Length;
            // Default setup: a single-frequency run at 2400 Hz with the sweep off, and a NumOfData
            // of -1, which the handler treats as a run with no set end.
            BiaODR = 20;
            NumOfData = -1;
            RcalVal = 10000;
            PwrMod = 0;
            HstiaRtiaSel = 1;
            ExcitBufGain = 0;
            HsDacGain = 0;
            HsDacUpdateRate = 7;
            DacVoltPP = 600;
            BiasVolt = -0f;
            SinFreq = 2400f;
            DftNum = 11;
            DftSrc = 1;
            HanWinEn = 1;
            ADCPgaGain = 0;
            ADCSinc3Osr = 2;
            ADCSinc2Osr = 0;
            ADCAvgNum = 3;
            CtiaSel = 16;
            SweepEn = 0;
            SweepStart = 2400;
            SweepStop = 2400;
            SweepPoints = 10;
            SweepLog = 0;
        }
        /// <summary>
        /// The declared types fix the encoded form: RcalVal is written as float bytes, even though
        /// the handler stores a whole number in it.
        /// </summary>
        public float BiaODR { get; set; }
        public int NumOfData { get; set; }
        public float RcalVal { get; set; }
        public uint PwrMod { get; set; }
        public uint HstiaRtiaSel { get; set; }
        public uint ExcitBufGain { get; set; }
        public uint HsDacGain { get; set; }
        public uint HsDacUpdateRate { get; set; }
        public float DacVoltPP { get; set; }
        public float BiasVolt { get; set; }
        public float SinFreq { get; set; }
        public uint DftNum { get; set; }
        public uint DftSrc { get; set; }
        public uint HanWinEn { get; set; }
        public uint ADCPgaGain { get; set; }
        public uint ADCSinc3Osr { get; set; }
        public uint ADCSinc2Osr { get; set; }
        public uint ADCAvgNum { get; set; }
        public uint CtiaSel { get; set; }
        public uint SweepEn { get; set; }
        public float SweepStart { get; set; }
        public float SweepStop { get; set; }
        public uint SweepPoints { get; set; }
        public uint SweepLog { get; set; }
        /// <summary>
        /// Appends every field to the base encoding, four bytes each, in the host byte order that
        /// BitConverter uses. The order here must match the constructor's size sum and the layout
        /// the receiver expects.
        /// </summary>
        public override List<byte> Encode()
        {

            // The base fields come first, so these values follow them directly in the buffer.
            List<byte> buffer = base.Encode();
            buffer.AddRange(BitConverter.GetBytes(this.BiaODR));
            buffer.AddRange(BitConverter.GetBytes(this.NumOfData));
            buffer.AddRange(BitConverter.GetBytes(this.RcalVal));
            buffer.AddRange(BitConverter.GetBytes(this.PwrMod));
            buffer.AddRange(BitConverter.GetBytes(this.HstiaRtiaSel));
            buffer.AddRange(BitConverter.GetBytes(this.ExcitBufGain));
            buffer.AddRange(BitConverter.GetBytes(this.HsDacGain));
            buffer.AddRange(BitConverter.GetBytes(this.HsDacUpdateRate));
            buffer.AddRange(BitConverter.GetBytes(this.DacVoltPP));
            buffer.AddRange(BitConverter.GetBytes(this.BiasVolt));
            buffer.AddRange(BitConverter.GetBytes(this.SinFreq));
            buffer.AddRange(BitConverter.GetBytes(this.DftNum));
            buffer.AddRange(BitConverter.GetBytes(this.DftSrc));
            buffer.AddRange(BitConverter.GetBytes(this.HanWinEn));
            buffer.AddRange(BitConverter.GetBytes(this.ADCPgaGain));
            buffer.AddRange(BitConverter.GetBytes(this.ADCSinc3Osr));
            buffer.AddRange(BitConverter.GetBytes(this.ADCSinc2Osr));
            buffer.AddRange(BitConverter.GetBytes(this.ADCAvgNum));
            buffer.AddRange(BitConverter.GetBytes(this.CtiaSel));
            buffer.AddRange(BitConverter.GetBytes(this.SweepEn));
            buffer.AddRange(BitConverter.GetBytes(this.SweepStart));
            buffer.AddRange(BitConverter.GetBytes(this.SweepStop));
            buffer.AddRange(BitConverter.GetBytes(this.SweepPoints));
            buffer.AddRange(BitConverter.GetBytes(this.SweepLog));
            return buffer;
        }
    }
}
