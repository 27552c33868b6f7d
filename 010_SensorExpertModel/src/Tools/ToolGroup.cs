using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Tool Group Class
    /// </summary>
    [KnownType(typeof(Impedance))]
    [KnownType(typeof(Amperometry))]
    [KnownType(typeof(OpenCircuitPotential))]
    [KnownType(typeof(BodyImpedance))]
    [KnownType(typeof(ThreeWireImpedance))]
    [KnownType(typeof(FourWireImpedance))]
    [KnownType(typeof(BioImpedance))]
    [KnownType(typeof(ElectrodermalActivity))]
    [KnownType(typeof(LinearSweepVoltammetry))]
    [KnownType(typeof(CyclicVoltammetry))]
    [KnownType(typeof(SquareWaveVoltammetry))]
    [KnownType(typeof(Electrocardiogram))]
    [KnownType(typeof(ChronoAmperometry))]
    [KnownType(typeof(BatteryImpedance))]
    [KnownType(typeof(ElectrodeConfig))]
    [KnownType(typeof(CellOff))]
    [KnownType(typeof(CellOn))]
    [KnownType(typeof(MMRRegister))]
    [KnownType(typeof(Filtering))]
    [KnownType(typeof(Resistance))]
    [KnownType(typeof(DFT))]
    [KnownType(typeof(Attenuation))]
    [KnownType(typeof(SwitchMatrix))]
    [KnownType(typeof(Shunt))]
    [KnownType(typeof(HighBandwidth))]
    [KnownType(typeof(LowBandwidth))]
    [DataContract]
    public class ToolGroup
    {
        /// <summary>
        /// Gets or sets Name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Tools
        /// </summary>
        [DataMember]
        public List<IToolControl> Tools { get; set; }

        /// <summary>
        /// Gets or sets ToolGroupType
        /// </summary>
        [DataMember]
        public ToolGroupType ToolGroupType { get; set; }
    }



}
