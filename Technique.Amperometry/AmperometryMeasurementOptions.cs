/*
 * Holds the amperometry settings and serializes them after the base MeasurementOptions bytes, with
 * a field set chosen by the TechniqueVariant application setting. The constructor adds to _size
 * the byte size of each field that Encode will write, so the two field lists must stay the same.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Technique.Common;

namespace Technique.Amperometry
{
    public class AmperometryMeasurementOptions : MeasurementOptions
    {
        private TechniqueVariant variant;
        public AmperometryMeasurementOptions()
            : base(MeasurementTechnique.Amperometry)
        {
            // The variant comes from the setting each time an instance is built, independently of
            // the variant held by AmperometryHandler.
            variant = (TechniqueVariant)Technique.Amperometry.Properties.Settings.Default.TechniqueVariant;
            if (variant == TechniqueVariant.MeasureWare)
            {
                // Each field is 4 bytes, so MeasureWare adds 28 bytes and the other variant adds
                // 24; the size depends only on field types, which is why the defaults can be set
                // after it.
                _size += BitConverter.GetBytes(Channel).Length;
                _size += BitConverter.GetBytes(SensorBias).Length;
                _size += BitConverter.GetBytes(CurrentRange).Length;
                _size += BitConverter.GetBytes(Vzero).Length;
                _size += BitConverter.GetBytes(TwoWireMode).Length;
                _size += BitConverter.GetBytes(MeasurementInterval).Length;
                _size += BitConverter.GetBytes(PostMeasurement).Length;
            }
            else
            {
                _size += BitConverter.GetBytes(SensorBias).Length;
                _size += BitConverter.GetBytes(MaxCurrentmA).Length;
                _size += BitConverter.GetBytes(Vzero).Length;
                _size += BitConverter.GetBytes(RcalVal).Length;
                _size += BitConverter.GetBytes(LpTiaRl).Length;
                _size += BitConverter.GetBytes(AdcPgaGain).Length;
                RcalVal = 10000.0f;
                LpTiaRl = 1;
                AdcPgaGain = 0;
            }
        }
        /// <summary>
        /// CurrentRange, MeasurementInterval, TwoWireMode, PostMeasurement and Channel are encoded
        /// only for MeasureWare, SensorBias and Vzero for both, and the rest only for the other
        /// variant.
        /// </summary>
        public int CurrentRange { get; set; }
        public float MeasurementInterval { get; set; }
        public int TwoWireMode { get; set; }
        public int PostMeasurement { get; set; }
        public int Channel { get; set; }
        public float SensorBias { get; set; }
        public float MaxCurrentmA { get; set; }
        public float Vzero { get; set; }
        public float RcalVal { get; set; }
        public uint LpTiaRl { get; set; }
        public uint AdcPgaGain { get; set; }
        public override List<byte> Encode()
        {
            // Field order here is the byte layout that follows the base bytes; BitConverter writes
            // each value in the platform's byte order.
            List<byte> bytes = base.Encode();
            if (variant == TechniqueVariant.MeasureWare)
            {
                bytes.AddRange(BitConverter.GetBytes(Channel));
                bytes.AddRange(BitConverter.GetBytes(SensorBias));
                bytes.AddRange(BitConverter.GetBytes(CurrentRange));
                bytes.AddRange(BitConverter.GetBytes(Vzero));
                bytes.AddRange(BitConverter.GetBytes(TwoWireMode));
                bytes.AddRange(BitConverter.GetBytes(MeasurementInterval));
                bytes.AddRange(BitConverter.GetBytes(PostMeasurement));
            }
            else
            {
                bytes.AddRange(BitConverter.GetBytes(SensorBias));
                bytes.AddRange(BitConverter.GetBytes(MaxCurrentmA));
                bytes.AddRange(BitConverter.GetBytes(Vzero));
                bytes.AddRange(BitConverter.GetBytes(RcalVal));
                bytes.AddRange(BitConverter.GetBytes(LpTiaRl));
                bytes.AddRange(BitConverter.GetBytes(AdcPgaGain));
            }
            return bytes;
        }
    }
}
