/*
 * Holds the electrocardiogram ADC gain and two oversampling settings and serialises them after the
 * common measurement options. The constructor adds their byte widths to the inherited size, and
 * Encode appends them in that same order after the base encoding.
 */
using System;
using System.Collections.Generic;
using Technique.Common;

namespace Technique.Electrocardiogram
{
    /// <summary>
    /// Electrocardiogram Options
    /// </summary>
    public class ElectrocardiogramMeasurementOptions : MeasurementOptions
    {
        #region -- P U B L I C   P R O P E R T I E S --
        public uint AdcPgaGain { get; set; }
        public uint ADCSinc3Osr
        {
            get;
            set;
        }
        public uint ADCSinc2Osr
        {
            get;
            set;
        }
        #endregion

        #region -- C O N S T R U C T O R --
        /// <summary>
        /// Default Initialiser
        /// </summary>
        public ElectrocardiogramMeasurementOptions() : base(MeasurementTechnique.Electrocardiogram)
        {
            // Byte widths depend only on the type, not the value. Counting before the defaults are
            // set still adds 4 bytes each, 12 in all, and the count must match what Encode
            // appends.
            _size += BitConverter.GetBytes(AdcPgaGain).Length;
            _size += BitConverter.GetBytes(ADCSinc3Osr).Length;
            _size += BitConverter.GetBytes(ADCSinc2Osr).Length;

            //Change values to desired ones
            AdcPgaGain = 0x00;
            ADCSinc3Osr = 0x00;
            ADCSinc2Osr = 0x00;
        }
        #endregion

        /// <summary>
        /// Custom encode function for Electrocardiogram
        /// </summary>
        /// <returns>
        /// A byteStream to be sent to the device
        /// </returns>
        public override List<Byte> Encode()
        {
            List<Byte> optionBytes = new List<Byte>();
            optionBytes = base.Encode();
            // Appended in the order the constructor counted them, in BitConverter's host byte
            // order: base options, then gain, Sinc3, then Sinc2.
            optionBytes.AddRange(BitConverter.GetBytes(AdcPgaGain));
            optionBytes.AddRange(BitConverter.GetBytes(ADCSinc3Osr));
            optionBytes.AddRange(BitConverter.GetBytes(ADCSinc2Osr));
            return optionBytes;
        }
    }
}
