using System;
using System.Collections.Generic;

namespace Technique.Common
{
    /// <summary>
    /// Type of measurement.
    /// IMPORTANT: UPDATE THIS ENUM TO REFLECT ANY NEW MEASUREMENT TYPES ADDED
    /// </summary>
    public enum MeasurementTechnique
    {
        /// <summary>
        /// Amperometry measurement type.
        /// </summary>
        Amperometry,

        /// <summary>
        /// Open Circuit Potentiometry measurement type.
        /// </summary>
        OpenCircuitPotential,

        /// <summary>
        /// Impedance analysis measurement type across multiple frequencies.
        /// </summary>
        Impedance,

        /// <summary>
        /// Body Impedance analysis measurement type across multiple frequencies.
        /// </summary>
        BodyImpedance,

        /// <summary>
        /// Three wire Impedance analysis measurement type across multiple frequencies.
        /// </summary>
        ThreeWireImpedance,

        /// <summary>
        /// Four wire Impedance analysis measurement type across multiple frequencies.
        /// </summary>
        FourWireImpedance,

        /// <summary>
        /// ElectroDermal Activity measurement type.
        /// </summary>
        ElectrodermalActivity,

        /// <summary>
        /// ElectroCardioGram measurement type.
        /// </summary>
        Electrocardiogram,

        /// <summary>
        /// Linear Sweep Voltammetry measurement type.
        /// </summary>
        LinearSweepVoltammetry,

        /// <summary>
        /// Cyclic Voltammetry measurement type.
        /// </summary>
        CyclicVoltammetry,

        /// <summary>
        /// Square Wave Voltammetry measurement type.
        /// </summary>
        SquareWaveVoltammetry,

        /// <summary>
        /// ChronoAmperometry measurement type.
        /// </summary>
        ChronoAmperometry,

        /// <summary>
        /// Impedance of a load at multiple frequencies and constant amplitude.
        /// </summary>
        BioImpedance,

        /// <summary>
        /// Battery impedance at multiple frequencies and constant amplitude.
        /// </summary>
        BatteryImpedance,
    }

    /// <summary>
    /// Any options which are required for the measurement 
    /// </summary>
    public class MeasurementOptions
    {
        /// <summary>
        /// Version of this measurement options
        /// </summary>
        int _version;

        /// <summary>
        /// Size in bytes of these options
        /// </summary>
        public int _size;

        /// <summary>
        /// Type of measurement
        /// </summary>
        public MeasurementTechnique _technique;
       
        /// <summary>
        /// Constructor to initialize base data
        /// </summary>
        /// <param name="technique">Measurement type</param>
        public MeasurementOptions(MeasurementTechnique technique)
        {
            _version = 1;
            _size = 12;
            _technique = technique;
        }

        /// <summary>
        /// Encode the measurement options
        /// </summary>
        /// <returns></returns>
        public virtual List<byte> Encode()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(_version));
            bytes.AddRange(BitConverter.GetBytes(_size));
            bytes.AddRange(BitConverter.GetBytes((int)_technique));

            return bytes;
        }
    }
}
