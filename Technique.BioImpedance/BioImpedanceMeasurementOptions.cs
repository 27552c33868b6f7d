/*
 * Measurement options for BioImpedance that carry two float values appended after the base
 * encoding. The constructor grows _size by the bytes those floats add, so it must stay in step
 * with Encode.
 */
namespace Technique.BioImpedance
{
    using System;
    using System.Collections.Generic;

    using Technique.Common;

    public class BioImpedanceMeasurementOptions : MeasurementOptions
    {
        public float PlaceHolderValue1 { get; set; }
        public float PlaceHolderValue2 { get; set; }

        public BioImpedanceMeasurementOptions() : base(MeasurementTechnique.BioImpedance)
        {
            // Four bytes per float, adding 8 whatever the values, which are still zero here.
            _size += BitConverter.GetBytes(PlaceHolderValue1).Length + BitConverter.GetBytes(PlaceHolderValue2).Length;
        }

        public override List<byte> Encode()
        {
            List<byte> bytes = base.Encode();
            // Order matters: PlaceHolderValue1 then PlaceHolderValue2, each in the machine's byte
            // order as BitConverter gives it.
            bytes.AddRange(BitConverter.GetBytes(PlaceHolderValue1));
            bytes.AddRange(BitConverter.GetBytes(PlaceHolderValue2));
            return bytes;
        }
    }
}
