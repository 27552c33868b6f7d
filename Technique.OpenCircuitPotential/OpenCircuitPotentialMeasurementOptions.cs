/*
 * Holds the open circuit potential settings on top of the shared measurement options and
 * serialises them to bytes. The constructor adds the three fields' byte sizes to the base size,
 * and Encode appends them after the base bytes.
 */
using System;
using System.Collections.Generic;

using Technique.Common;

namespace Technique.OpenCircuitPotential
{
    public class OpenCircuitPotentialMeasurementOptions : MeasurementOptions
    {
        public OpenCircuitPotentialMeasurementOptions()
            : base(MeasurementTechnique.OpenCircuitPotential)
        {
            // Adds 4 + 4 + 4 = 12 bytes, matching the three values Encode appends.
            _size += BitConverter.GetBytes(MeasurementInterval).Length +
                        BitConverter.GetBytes(Channel).Length + BitConverter.GetBytes(PostMeasurement).Length;
        }

        //Measurement Interval, unit:S
        public float MeasurementInterval
        {
            get;
            set;
        }
        //Channel
        public Int32 Channel
        {
            get;
            set;
        }
        public Int32 PostMeasurement
        {
            get;
            set;
        }
        //Serialization
        public override List<byte> Encode()
        {
            List<byte> encodedEnumerable = base.Encode(); //_enumerable with basememmber
            // The byte order is Channel, then interval, then post-measurement, which differs from
            // the declaration order; BitConverter uses the machine's own endianness.
            encodedEnumerable.AddRange(BitConverter.GetBytes(Channel));
            encodedEnumerable.AddRange(BitConverter.GetBytes(MeasurementInterval));
            encodedEnumerable.AddRange(BitConverter.GetBytes(PostMeasurement));
 
            return encodedEnumerable;
        }
    }
}
