/*
 * Holds the electrodermal activity settings and serialises them after the common measurement
 * options. The constructor first adds each field's byte width to the inherited size and then sets
 * defaults, and Encode appends the same fields in the same order, so the two lists must change
 * together. The handler fills these from a sequence, and any field it does not set keeps the
 * default given here.
 */
using System;
using System.Collections.Generic;
using Technique.Common;

namespace Technique.ElectrodermalActivity
{
    public class ElectrodermalActivityMeasurementOptions : MeasurementOptions
    {
        public ElectrodermalActivityMeasurementOptions() : base(MeasurementTechnique.ElectrodermalActivity)
        {
            // Widths come from the types alone: 17 four-byte fields add 68 bytes whatever their
            // values. Changing a field's type, say to double, changes the size without any edit
            // here.
            _size += BitConverter.GetBytes(BioElecBoard).Length;
            _size += BitConverter.GetBytes(EDAODR).Length;
            _size += BitConverter.GetBytes(NumOfData).Length;

            _size += BitConverter.GetBytes(RcalVal).Length;
            _size += BitConverter.GetBytes(SinFreq).Length;
            _size += BitConverter.GetBytes(SampleFreq).Length;
            _size += BitConverter.GetBytes(SinAmplitude).Length;
            _size += BitConverter.GetBytes(DacUpdateRate).Length;

            _size += BitConverter.GetBytes(LptiaRtiaSel).Length;
            _size += BitConverter.GetBytes(DftNum).Length;
            _size += BitConverter.GetBytes(HanWinEn).Length;

            _size += BitConverter.GetBytes(RtiaAutoScaleEnable).Length;
            _size += BitConverter.GetBytes(RtiaAutoScaleMax).Length;
            _size += BitConverter.GetBytes(RtiaAutoScaleMin).Length;

            _size += BitConverter.GetBytes(ResistorForBaseline).Length;
            _size += BitConverter.GetBytes(BaseLineReal).Length;
            _size += BitConverter.GetBytes(BaseLineImage).Length;

            //Default values
            this.BioElecBoard = 1;
            // 4 is also the rate Scan Time multiplies by when no Sample Rate comes before it in
            // the sequence.
            this.EDAODR = 4;
            // -1 is the value the handler treats as having no scan time: the graph gets a 30 s
            // window, and Sample Rate skips rescaling it.
            NumOfData = -1;

            this.RcalVal = 10000;
            this.SinFreq = 100;
            this.SampleFreq = 400;
            this.SinAmplitude = 825;
            this.DacUpdateRate = 7;

            this.LptiaRtiaSel = 22;
            this.DftNum = 2;
            this.HanWinEn = 1;

            this.RtiaAutoScaleEnable = 0;
            this.RtiaAutoScaleMax = 26;
            this.RtiaAutoScaleMin = 2;

            this.ResistorForBaseline = 20000;
            this.BaseLineReal = 24299.84f;
            this.BaseLineImage = -110778.71f;
        }

        #region Public properties.
        /// <summary>
        /// NumOfData is the only signed field; it holds seconds times the whole-number sample rate,
        /// or -1.
        /// </summary>
        public uint BioElecBoard { get; set; }
        public float EDAODR { get; set; }
        public int NumOfData { get; set; }

        public float RcalVal { get; set; }
        public float SinFreq { get; set; }
        public float SampleFreq { get; set; }
        public float SinAmplitude { get; set; }
        public UInt32 DacUpdateRate { get; set; }

        public UInt32 LptiaRtiaSel { get; set; }
        public UInt32 DftNum { get; set; }
        public UInt32 HanWinEn { get; set; }

        public uint RtiaAutoScaleEnable { get; set; }
        public uint RtiaAutoScaleMax { get; set; }
        public uint RtiaAutoScaleMin { get; set; }

        public UInt32 ResistorForBaseline { get; set; }
        public float BaseLineReal { get; set; }
        public float BaseLineImage { get; set; }
        #endregion

        /// <summary>
        /// Encodes the options into a byte stream that will be used to set the
        /// sequence on the device. This function overrides the parent class' method.
        /// </summary>
        /// <returns>List of bytes representing the measurement options</returns>
        public override List<byte> Encode()
        {
            List<byte> output = new List<byte>();

            // Base bytes come first, then the 17 fields in the order counted in the constructor,
            // each in BitConverter's host byte order. Reordering either list shifts every later
            // field in the stream.
            output.AddRange(base.Encode());
            output.AddRange(BitConverter.GetBytes(BioElecBoard));
            output.AddRange(BitConverter.GetBytes(EDAODR));
            output.AddRange(BitConverter.GetBytes(NumOfData));

            output.AddRange(BitConverter.GetBytes(RcalVal));
            output.AddRange(BitConverter.GetBytes(SinFreq));
            output.AddRange(BitConverter.GetBytes(SampleFreq));
            output.AddRange(BitConverter.GetBytes(SinAmplitude));
            output.AddRange(BitConverter.GetBytes(DacUpdateRate));

            output.AddRange(BitConverter.GetBytes(LptiaRtiaSel));
            output.AddRange(BitConverter.GetBytes(DftNum));
            output.AddRange(BitConverter.GetBytes(HanWinEn));

            output.AddRange(BitConverter.GetBytes(RtiaAutoScaleEnable));
            output.AddRange(BitConverter.GetBytes(RtiaAutoScaleMax));
            output.AddRange(BitConverter.GetBytes(RtiaAutoScaleMin));
            

            output.AddRange(BitConverter.GetBytes(ResistorForBaseline));
            output.AddRange(BitConverter.GetBytes(BaseLineReal));
            output.AddRange(BitConverter.GetBytes(BaseLineImage));

            return output;
        }
    }
}
