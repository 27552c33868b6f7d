/*
 * Holds every setting of a four-wire impedance measurement and serializes them into a byte list
 * after the base MeasurementOptions data. The constructor adds each field's encoded length to the
 * inherited _size and then assigns defaults. Encode appends the same fields in the same order. The
 * handler's GetOptionsFromSequenceSpec overwrites these defaults from the sequence, and
 * GetGraphData reads SweepEn, SweepStop and NumOfData back to lay out the graph.
 */
using System;
using System.Collections.Generic;
using Technique.Common;

namespace Technique.FourWireImpedance
{
    public class FourWireImpedanceMeasurementOptions : MeasurementOptions
    {
        #region Properties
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
        #endregion


        #region Constructors
        /// <summary>
        /// Each field is a 4-byte float, int or uint, so the 24 lengths add 96 bytes to _size. The
        /// lengths depend only on the field types, which is why they can be summed before the
        /// defaults are set.
        /// </summary>
        public FourWireImpedanceMeasurementOptions() :
            base(MeasurementTechnique.FourWireImpedance)
        {
            _size += BitConverter.GetBytes(BiaODR).Length;
            _size += BitConverter.GetBytes(NumOfData).Length;
            _size += BitConverter.GetBytes(RcalVal).Length;
            _size += BitConverter.GetBytes(PwrMod).Length;
            _size += BitConverter.GetBytes(HstiaRtiaSel).Length;
            _size += BitConverter.GetBytes(ExcitBufGain).Length;
            _size += BitConverter.GetBytes(HsDacGain).Length;
            _size += BitConverter.GetBytes(HsDacUpdateRate).Length;
            _size += BitConverter.GetBytes(DacVoltPP).Length;
            _size += BitConverter.GetBytes(BiasVolt).Length;
            _size += BitConverter.GetBytes(SinFreq).Length;
            _size += BitConverter.GetBytes(DftNum).Length;
            _size += BitConverter.GetBytes(DftSrc).Length;
            _size += BitConverter.GetBytes(HanWinEn).Length;
            _size += BitConverter.GetBytes(ADCPgaGain).Length;
            _size += BitConverter.GetBytes(ADCSinc3Osr).Length;
            _size += BitConverter.GetBytes(ADCSinc2Osr).Length;
            _size += BitConverter.GetBytes(ADCAvgNum).Length;
            _size += BitConverter.GetBytes(CtiaSel).Length;
            _size += BitConverter.GetBytes(SweepEn).Length;
            _size += BitConverter.GetBytes(SweepStart).Length;
            _size += BitConverter.GetBytes(SweepStop).Length;
            _size += BitConverter.GetBytes(SweepPoints).Length;
            _size += BitConverter.GetBytes(SweepLog).Length;

            BiaODR = 20;
            // -1 is the value GetGraphData treats as an unbounded run, showing the sample count
            // without a limit.
            NumOfData = -1;
            RcalVal = 10000;
            PwrMod = 0;
            HstiaRtiaSel = 1;
            ExcitBufGain = 0;
            HsDacGain = 0;
            HsDacUpdateRate = 7;
            DacVoltPP = 600;
            BiasVolt = -0;
            SinFreq = 2400;
            DftNum = 11;
            DftSrc = 1;
            HanWinEn = 1;
            ADCPgaGain = 0;
            ADCSinc3Osr = 2;
            ADCSinc2Osr = 0;
            ADCAvgNum = 3;
            CtiaSel = 16;
            // 0 selects the time-axis plot in GetGraphData. SweepStart and SweepStop default to
            // the same 2400 as SinFreq.
            SweepEn = 0;
            SweepStart = 2400;
            SweepStop = 2400;
            SweepPoints = 10;
            SweepLog = 0;
        }
        #endregion

        /// <summary>
        /// Appends each field with BitConverter in the machine's byte order, in the same order as
        /// the size sum in the constructor. Adding, removing or reordering a field needs the same
        /// change in both places, or the encoded length and _size disagree.
        /// </summary>
        public override List<byte> Encode()
        {
            var data = base.Encode();

            data.AddRange(BitConverter.GetBytes(BiaODR));
            data.AddRange(BitConverter.GetBytes(NumOfData));
            data.AddRange(BitConverter.GetBytes(RcalVal));
            data.AddRange(BitConverter.GetBytes(PwrMod));
            data.AddRange(BitConverter.GetBytes(HstiaRtiaSel));
            data.AddRange(BitConverter.GetBytes(ExcitBufGain));
            data.AddRange(BitConverter.GetBytes(HsDacGain));
            data.AddRange(BitConverter.GetBytes(HsDacUpdateRate));
            data.AddRange(BitConverter.GetBytes(DacVoltPP));
            data.AddRange(BitConverter.GetBytes(BiasVolt));
            data.AddRange(BitConverter.GetBytes(SinFreq));
            data.AddRange(BitConverter.GetBytes(DftNum));
            data.AddRange(BitConverter.GetBytes(DftSrc));
            data.AddRange(BitConverter.GetBytes(HanWinEn));
            data.AddRange(BitConverter.GetBytes(ADCPgaGain));
            data.AddRange(BitConverter.GetBytes(ADCSinc3Osr));
            data.AddRange(BitConverter.GetBytes(ADCSinc2Osr));
            data.AddRange(BitConverter.GetBytes(ADCAvgNum));
            data.AddRange(BitConverter.GetBytes(CtiaSel));
            data.AddRange(BitConverter.GetBytes(SweepEn));
            data.AddRange(BitConverter.GetBytes(SweepStart));
            data.AddRange(BitConverter.GetBytes(SweepStop));
            data.AddRange(BitConverter.GetBytes(SweepPoints));
            data.AddRange(BitConverter.GetBytes(SweepLog));

            return data;
        }
    }



}
