/*
 * Picks the view model class for a tool control. It parses the control's runtime class name into a
 * ToolType member and switches on that member, so each supported control class needs both an enum
 * member with exactly its class name and a case here. Every screen list of tools is built through
 * this lookup.
 */
using System;
using SensorExpertGUI.ViewModel.ToolViewModels;
using SensorExpertModel.Tools;

namespace SensorExpertGUI.ViewModel
{
    public static class ToolViewModelTypeFinder
    {   
        public static ToolViewModel GetToolType(IToolControl tool)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException when the class name is not
            // a ToolType member. Example: an instance of CyclicVoltammetry parses to
            // ToolType.CyclicVoltammetry and yields a
            // CyclicVoltammetryTechniqueViewModel.
            ToolType tooltype = (ToolType)Enum.Parse(typeof(ToolType), tool.GetType().Name);
            switch (tooltype)
            {
                case ToolType.BatteryImpedance:
                    return new BatteryImpedanceTechniqueViewModel(tool);
                case ToolType.ChronoAmperometry:
                    return new ChronoAmperometricDetectionTechniqueViewModel(tool);
                case ToolType.Amperometry:
                    return new AmperometricDetectionTechniqueViewModel(tool);
                case ToolType.OpenCircuitPotential:
                    return new OpenCircuitPotentialTechniqueViewModel(tool);
                // Several view model names differ from their control names, so search by case
                // label rather than by name when tracing a control.
                case ToolType.Impedance:
                    return new ImpedanceTechniqueViewModel(tool);
                case ToolType.BodyImpedance:
                    return new BodyImpedanceTechniqueViewModel(tool);
                case ToolType.ThreeWireImpedance:
                    return new ThreeWireImpedanceTechniqueViewModel(tool);
                case ToolType.FourWireImpedance:
                    return new FourWireImpedanceTechniqueViewModel(tool);
                case ToolType.BioImpedance:
                    return new BioImpedanceTechniqueViewModel(tool);
                case ToolType.Electrocardiogram:
                    return new ElectrocardiogramTechniqueViewModel(tool);
                case ToolType.ElectrodermalActivity:
                    return new ElectrodermalActivityTechniqueViewModel(tool);
                case ToolType.LinearSweepVoltammetry:
                    return new LinearSweepVoltammetryTechniqueViewModel(tool);
                case ToolType.CyclicVoltammetry:
                    return new CyclicVoltammetryTechniqueViewModel(tool);
                case ToolType.SquareWaveVoltammetry:
                    return new SquareWaveVoltammetryTechniqueViewModel(tool);
                case ToolType.ElectrodeConfig:
                    return new ElectrodeConfigViewModel(tool);
                case ToolType.CellOff:
                    return new CellOffViewModel(tool);
                case ToolType.CellOn:
                    return new CellOnViewModel(tool);
                case ToolType.MMRRegister:
                    return new MMRRegisterViewModel(tool);
                case ToolType.Filtering:
                    return new FilteringViewModel(tool);
                case ToolType.Attenuation:
                    return new AttenuationViewModel(tool);
                case ToolType.DFT:
                    return new DFTViewModel(tool);
                case ToolType.Resistance:
                    return new ResistanceViewModel(tool);
                case ToolType.Shunt:
                    return new ShuntViewModel(tool);
                case ToolType.SwitchMatrix:
                    return new SwitchMatrixViewModel(tool);
                case ToolType.HighBandwidth:
                    return new HighBandwidthViewModel(tool);
                case ToolType.LowBandwidth:
                    return new LowBandwidthViewModel(tool);
                // ToolType members without a case yield null, and that null is stored in whatever
                // list the caller builds.
                default:
                    return null;
            }        
        }
    }
}
