namespace SensorExpertModel.Tools
{
    public enum ToolType
    {
        /// <summary>
        /// Gets or sets Impedance
        /// </summary>
        Impedance,
        /// <summary>
        /// Gets or sets Amperometry
        /// </summary>
        Amperometry,
        /// <summary>
        /// Gets or sets OpenCircuitPotential
        /// </summary>
        OpenCircuitPotential,
        /// <summary>
        /// Gets or sets BodyImpedance
        /// </summary>
        BodyImpedance,
        /// <summary>
        /// Gets or sets ThreeWireImpedance
        /// </summary>
        ThreeWireImpedance,
        /// <summary>
        /// Gets or sets FourWireImpedance
        /// </summary>
        FourWireImpedance,
        /// <summary>
        /// Gets or sets BioImpedance
        /// </summary>
        BioImpedance,
        /// <summary>
        /// Gets or sets ElectrodermalActivity
        /// </summary>
        ElectrodermalActivity,
        /// <summary>
        /// Gets or sets LinearSweepVoltammetry
        /// </summary>
        LinearSweepVoltammetry,
        /// <summary>
        /// Gets or sets CyclicVoltammetry
        /// </summary>
        CyclicVoltammetry,
        /// <summary>
        /// Gets or sets SquareWaveVoltammetry
        /// </summary>
        SquareWaveVoltammetry,
        /// <summary>
        /// Gets or sets Electrocardiogram
        /// </summary>
        Electrocardiogram,
        /// <summary>
        /// Gets or sets ChronoAmperometry
        /// </summary>
        ChronoAmperometry,
        /// <summary>
        /// Gets or sets ElectrodeConfig
        /// </summary>
        ElectrodeConfig,
        /// <summary>
        /// Gets or sets CellOff
        /// </summary>
        CellOff,
        /// <summary>
        /// Gets or sets CellOn
        /// </summary>
        CellOn,
        /// <summary>
        /// Gets or sets MMRRegister
        /// </summary>
        MMRRegister,
        /// <summary>
        /// Gets or sets Filtering
        /// </summary>
        Filtering,
        /// <summary>
        /// Gets or sets Resistance
        /// </summary>
        Resistance,
        /// <summary>
        /// Gets or sets DFT
        /// </summary>
        DFT,
        Attenuation,
        SwitchMatrix,
        /// <summary>
        /// Gets or sets Shunt
        /// </summary>
        Shunt,
        /// <summary>
        /// Gets or sets HighBandwidth
        /// </summary>
        HighBandwidth,
        /// <summary>
        /// Gets or sets LowBandwidth
        /// </summary>
        LowBandwidth,
        /// <summary>
        /// Gets or sets BatteryImpedance
        /// </summary>
        BatteryImpedance
    }
}
