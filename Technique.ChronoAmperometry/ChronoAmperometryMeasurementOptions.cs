/*
 * Chrono-amperometry options that extend the base byte encoding with two float values.
 */
using System;
using System.Collections.Generic;
using Technique.Common;

namespace Technique.ChronoAmperometry
{
    public class ChronoAmperometryMeasurementOptions : MeasurementOptions
    {
        public ChronoAmperometryMeasurementOptions() : base(MeasurementTechnique.ChronoAmperometry)
        {
            // Each float takes 4 bytes through BitConverter, so the size grows by 8 to match what
            // Encode appends after the base bytes.
            _size += BitConverter.GetBytes(PlaceHolderValue1).Length + BitConverter.GetBytes(PlaceHolderValue2).Length;
        }

        public float PlaceHolderValue1 { get; set; }
        public float PlaceHolderValue2 { get; set; }

        public override List<byte> Encode()
        {
            var result = base.Encode();
            // The two floats follow the base bytes in this order, each in the machine's byte order
            // as BitConverter produces it.
            result.AddRange(BitConverter.GetBytes(PlaceHolderValue1));
            result.AddRange(BitConverter.GetBytes(PlaceHolderValue2));
            return result;
        }
    }
}
