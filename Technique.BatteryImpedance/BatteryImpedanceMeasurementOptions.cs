/*
 * Holds the battery impedance settings and serialises them after the base options. The constructor
 * adds each field's byte size to _size before the defaults are set; this works because
 * BitConverter's output length depends only on the type. Every field here is a 4-byte float, int
 * or uint, so the 17 fields add 68 bytes. Encode appends the same fields in the same order, so
 * adding, removing, reordering or retyping a field means changing both lists together.
 */
using Technique.Common;
using System;
using System.Collections.Generic;

namespace Technique.BatteryImpedance
{
    public class BatteryImpedanceMeasurementOptions : MeasurementOptions
    {
        public BatteryImpedanceMeasurementOptions() : base(MeasurementTechnique.BatteryImpedance ) 
        {
            _size += System.BitConverter.GetBytes(BatODR).Length;
            _size += System.BitConverter.GetBytes(NumOfData).Length;
            _size += System.BitConverter.GetBytes(RcalVal).Length;
            _size += System.BitConverter.GetBytes(PwrMod).Length;
            _size += System.BitConverter.GetBytes(ACVoltPP).Length;
            _size += System.BitConverter.GetBytes(DCVolt).Length;
            _size += System.BitConverter.GetBytes(SinFreq).Length;
            _size += System.BitConverter.GetBytes(DftNum).Length;
            _size += System.BitConverter.GetBytes(DftSrc).Length;
            _size += System.BitConverter.GetBytes(HanWinEn).Length;
            _size += System.BitConverter.GetBytes(ADCSinc3Osr).Length;
            _size += System.BitConverter.GetBytes(ADCSinc2Osr).Length;
            _size += System.BitConverter.GetBytes(SweepEn).Length;
            _size += System.BitConverter.GetBytes(SweepStart).Length;
            _size += System.BitConverter.GetBytes(SweepStop).Length;
            _size += System.BitConverter.GetBytes(SweepPoints).Length;
            _size += System.BitConverter.GetBytes(SweepLog).Length;

            // default options
            BatODR = 20;
            // A value of -1 means no fixed point count; the handler then uses an open-ended window
            // and shows no requested total.
            NumOfData = -1;
            RcalVal = 50;
            PwrMod = 0;
            ACVoltPP = 300;
            DCVolt = 1200;
            SinFreq = 200;
            DftNum = 11;
            DftSrc = 1;
            HanWinEn = 1;
            ADCSinc3Osr = 1;
            ADCSinc2Osr = 0;

            //sweep
            SweepEn = 1;
            // GetOptionsFromSequenceSpec can replace these sweep defaults through its Start
            // Frequency, Stop Frequency, Enable and Logarithmic entries.
            SweepStart = 1;
            SweepStop = 1000;
            SweepPoints = 20;
            SweepLog = 1;
        }
 
        #region "Data members"

        public float BatODR { get; set; }
        public int NumOfData { get; set; }
        public float RcalVal { get; set; }
        public uint PwrMod { get; set; }
        public float ACVoltPP { get; set; }
        public float DCVolt { get; set; }
        public float SinFreq { get; set; }
        public uint DftNum { get; set; }
        public uint DftSrc { get; set; }
        public uint HanWinEn { get; set; }
        public uint ADCSinc3Osr { get; set; }
        public uint ADCSinc2Osr { get; set; }

        //sweep
        public uint SweepEn { get; set; }
        public float SweepStart { get; set; }
        public float SweepStop { get; set; }
        public uint SweepPoints { get; set; }
        public uint SweepLog { get; set; }

        #endregion

        #region ISerializeable

        /// <summary>
        /// Appends each field after the base bytes as 4 bytes in BitConverter's host byte order,
        /// adding 68 bytes. The order here must match the order whose sizes the constructor adds to
        /// _size.
        /// </summary>
        public override System.Collections.Generic.List<byte> Encode()
        {
            var bytes = base.Encode();

            bytes.AddRange(BitConverter.GetBytes(BatODR));
            bytes.AddRange(BitConverter.GetBytes(NumOfData));
            bytes.AddRange(BitConverter.GetBytes(RcalVal));
            bytes.AddRange(BitConverter.GetBytes(PwrMod));
            bytes.AddRange(BitConverter.GetBytes(ACVoltPP));
            bytes.AddRange(BitConverter.GetBytes(DCVolt));
            bytes.AddRange(BitConverter.GetBytes(SinFreq));
            bytes.AddRange(BitConverter.GetBytes(DftNum));
            bytes.AddRange(BitConverter.GetBytes(DftSrc));
            bytes.AddRange(BitConverter.GetBytes(HanWinEn));
            bytes.AddRange(BitConverter.GetBytes(ADCSinc3Osr));
            bytes.AddRange(BitConverter.GetBytes(ADCSinc2Osr));
            bytes.AddRange(BitConverter.GetBytes(SweepEn));
            bytes.AddRange(BitConverter.GetBytes(SweepStart));
            bytes.AddRange(BitConverter.GetBytes(SweepStop));
            bytes.AddRange(BitConverter.GetBytes(SweepPoints));
            bytes.AddRange(BitConverter.GetBytes(SweepLog));
            
            return bytes;
        }
        #endregion
    }

}
