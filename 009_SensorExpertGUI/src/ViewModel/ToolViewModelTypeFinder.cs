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
            // a ToolType member. Example: an instance of CyclicVoltammetryToolControl parses to
            // ToolType.CyclicVoltammetryToolControl and yields a
            // CyclicVoltammetryTechniqueViewModel.
            ToolType tooltype = (ToolType)Enum.Parse(typeof(ToolType), tool.GetType().Name);
            switch (tooltype)
            {
                case ToolType.BatteryImpedanceToolControl:
                    return new BatteryImpedanceTechniqueViewModel(tool);
                case ToolType.ChronoAmperometricDetectionToolControl:
                    return new ChronoAmperometricDetectionTechniqueViewModel(tool);
                case ToolType.AmperometricDetectionToolControl:
                    return new AmperometricDetectionTechniqueViewModel(tool);
                case ToolType.OpenCircuitPotentialToolControl:
                    return new OpenCircuitPotentialTechniqueViewModel(tool);
                // Several view model names differ from their control names, so search by case
                // label rather than by name when tracing a control.
                case ToolType.ComplexImpedanceToolControl:
                    return new ImpedanceTechniqueViewModel(tool);
                case ToolType.BodyImpedanceToolControl:
                    return new BodyImpedanceTechniqueViewModel(tool);
                case ToolType.ThreeWireImpedanceToolControl:
                    return new ThreeWireImpedanceTechniqueViewModel(tool);
                case ToolType.FourWireImpedanceToolControl:
                    return new FourWireImpedanceTechniqueViewModel(tool);
                case ToolType.BioImpedanceToolControl:
                    return new BioImpedanceTechniqueViewModel(tool);
                case ToolType.ElectrocardiogramToolControl:
                    return new ElectrocardiogramTechniqueViewModel(tool);
                case ToolType.ElectrodermalActivityToolControl:
                    return new ElectrodermalActivityTechniqueViewModel(tool);
                case ToolType.LinearSweepVoltammetryToolControl:
                    return new LinearSweepVoltammetryTechniqueViewModel(tool);
                case ToolType.CyclicVoltammetryToolControl:
                    return new CyclicVoltammetryTechniqueViewModel(tool);
                case ToolType.SquareWaveVoltammetryToolControl:
                    return new SquareWaveVoltammetryTechniqueViewModel(tool);
                case ToolType.CellConfigToolControl:
                    return new ElectrodeConfigViewModel(tool);
                case ToolType.CellOffToolControl:
                    return new CellOffViewModel(tool);
                case ToolType.CellOnTOolControl:
                    return new CellOnViewModel(tool);
                case ToolType.MMRRegister:
                    return new MMRRegisterViewModel(tool);
                case ToolType.FilterToolControl:
                    return new FilteringViewModel(tool);
                case ToolType.FilterControl:
                    return new AttenuationViewModel(tool);
                case ToolType.DftToolControl:
                    return new DFTViewModel(tool);
                case ToolType.ResistancePotentiometerToolControl:
                    return new ResistanceViewModel(tool);
                case ToolType.ShuntControl:
                    return new ShuntViewModel(tool);
                case ToolType.SwitchMatrixToolControl:
                    return new SwitchMatrixViewModel(tool);
                case ToolType.BwHighLimitFilterControl:
                    return new HighBandwidthViewModel(tool);
                case ToolType.BwLowLimitFilterControl:
                    return new LowBandwidthViewModel(tool);
                // ToolType members without a case yield null, and that null is stored in whatever
                // list the caller builds.
                default:
                    return null;
            }        
        }
    }
}
