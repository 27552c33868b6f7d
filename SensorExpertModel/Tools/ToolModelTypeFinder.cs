/*
 * Turns a tool name from the tools file, or an existing tool object, into a new tool object of the
 * matching class. Both methods first convert a string into a ToolType member with Enum.Parse, then
 * pick the constructor in a switch with one case per member. The name method calls each class's
 * parameterless constructor; the copy method calls its copy constructor with the source tool.
 * ToolType member names, class names and cases must stay in step: a class whose name is no member
 * fails in Enum.Parse, and a member with no case reaches the default throw.
 */
using System;

namespace SensorExpertModel.Tools
{
    /// <summary>
    /// Creates the model class of a tool from its ToolType name
    /// </summary>
    public static class ToolModelTypeFinder
    {
        /// <summary>
        /// New tool object for a tool name of the tools file
        /// </summary>
        /// <param name="toolName">tool name, e.g. "Cyclic Voltammetry"</param>
        /// <returns>new tool object of the matching ToolType class</returns>
        public static IToolControl GetToolViewModelTypeByName(string toolName)
        {
            // Spaces are removed before "Volt." is expanded, so "Cyclic Volt." becomes
            // "CyclicVolt." and then "CyclicVoltammetry", and "Open Circuit Potential" becomes
            // "OpenCircuitPotential". Enum.Parse here is case-sensitive and throws
            // ArgumentException for a name with no member, so unknown names fail here rather than
            // in the default case. A null toolName throws NullReferenceException at the first
            // Replace. A numeric string parses without error even when no member has that value,
            // and then reaches the default case.
            ToolType toolType = (ToolType)Enum.Parse(typeof(ToolType), toolName.Replace(" ", string.Empty).Replace("Volt.", "Voltammetry"));
            // Each call returns a fresh object from the parameterless constructor; the class keeps
            // no state, so calls do not affect one another.
            switch (toolType)
            {
                case ToolType.Impedance:
                    return new Impedance();
                case ToolType.Amperometry:
                    return new Amperometry();
                case ToolType.OpenCircuitPotential:
                    return new OpenCircuitPotential();
                case ToolType.BodyImpedance:
                    return new BodyImpedance();
                case ToolType.ThreeWireImpedance:
                    return new ThreeWireImpedance();
                case ToolType.FourWireImpedance:
                    return new FourWireImpedance();
                case ToolType.BioImpedance:
                    return new BioImpedance();
                case ToolType.ElectrodermalActivity:
                    return new ElectrodermalActivity();
                case ToolType.LinearSweepVoltammetry:
                    return new LinearSweepVoltammetry();
                case ToolType.CyclicVoltammetry:
                    return new CyclicVoltammetry();
                case ToolType.SquareWaveVoltammetry:
                    return new SquareWaveVoltammetry();
                case ToolType.Electrocardiogram:
                    return new Electrocardiogram();
                case ToolType.ChronoAmperometry:
                    return new ChronoAmperometry();
                case ToolType.BatteryImpedance:
                    return new BatteryImpedance();
                case ToolType.ElectrodeConfig:
                    return new ElectrodeConfig();
                case ToolType.CellOff:
                    return new CellOff();
                case ToolType.CellOn:
                    return new CellOn();
                case ToolType.Filtering:
                    return new Filtering();
                case ToolType.Resistance:
                    return new Resistance();
                case ToolType.DFT:
                    return new DFT();
                case ToolType.Attenuation:
                    return new Attenuation();
                case ToolType.SwitchMatrix:
                    return new SwitchMatrix();
                case ToolType.Shunt:
                    return new Shunt();
                case ToolType.HighBandwidth:
                    return new HighBandwidth();
                case ToolType.LowBandwidth:
                    return new LowBandwidth();
                case ToolType.MMRRegister:
                    return new MMRRegister();
                // Reached for a parsed value that has no case, such as a ToolType member added
                // without one or a numeric name.
                default:
                    throw new ArgumentException("Unknown tool " + toolName, "toolName");
            }
        }

        /// <summary>
        /// Copy of a tool through the copy constructor of its class
        /// </summary>
        /// <param name="tool">source tool</param>
        /// <param name="isCopyValue">need to copy values</param>
        /// <returns>new tool object of the same class</returns>
        public static IToolControl GetToolViewModelType(IToolControl tool, bool isCopyValue)
        {
            // The runtime class name is parsed, not ToolName, so the source must be exactly one of
            // the listed classes. An instance of a class derived from Impedance, for example,
            // carries the derived name and fails in Enum.Parse unless ToolType has a member of
            // that name. A null tool throws NullReferenceException at GetType.
            ToolType toolType = (ToolType)Enum.Parse(typeof(ToolType), tool.GetType().Name);
            switch (toolType)
            {
                case ToolType.Impedance:
                    return new Impedance((NormalToolControl)tool, isCopyValue);
                case ToolType.Amperometry:
                    return new Amperometry((NormalToolControl)tool, isCopyValue);
                case ToolType.OpenCircuitPotential:
                    return new OpenCircuitPotential((NormalToolControl)tool, isCopyValue);
                case ToolType.BodyImpedance:
                    return new BodyImpedance((NormalToolControl)tool, isCopyValue);
                case ToolType.ThreeWireImpedance:
                    return new ThreeWireImpedance((NormalToolControl)tool, isCopyValue);
                case ToolType.FourWireImpedance:
                    return new FourWireImpedance((NormalToolControl)tool, isCopyValue);
                case ToolType.BioImpedance:
                    return new BioImpedance((NormalToolControl)tool, isCopyValue);
                case ToolType.ElectrodermalActivity:
                    return new ElectrodermalActivity((NormalToolControl)tool, isCopyValue);
                case ToolType.LinearSweepVoltammetry:
                    return new LinearSweepVoltammetry((NormalToolControl)tool, isCopyValue);
                case ToolType.CyclicVoltammetry:
                    return new CyclicVoltammetry((NormalToolControl)tool, isCopyValue);
                case ToolType.SquareWaveVoltammetry:
                    return new SquareWaveVoltammetry((NormalToolControl)tool, isCopyValue);
                case ToolType.Electrocardiogram:
                    return new Electrocardiogram((NormalToolControl)tool, isCopyValue);
                case ToolType.ChronoAmperometry:
                    return new ChronoAmperometry((NormalToolControl)tool, isCopyValue);
                case ToolType.BatteryImpedance:
                    return new BatteryImpedance((NormalToolControl)tool, isCopyValue);
                case ToolType.ElectrodeConfig:
                    return new ElectrodeConfig((NormalToolControl)tool, isCopyValue);
                case ToolType.CellOff:
                    return new CellOff((NormalToolControl)tool, isCopyValue);
                case ToolType.CellOn:
                    return new CellOn((NormalToolControl)tool, isCopyValue);
                case ToolType.Filtering:
                    return new Filtering((NormalToolControl)tool, isCopyValue);
                case ToolType.Resistance:
                    return new Resistance((NormalToolControl)tool, isCopyValue);
                case ToolType.DFT:
                    return new DFT((NormalToolControl)tool, isCopyValue);
                case ToolType.Attenuation:
                    return new Attenuation((NormalToolControl)tool, isCopyValue);
                case ToolType.SwitchMatrix:
                    return new SwitchMatrix((NormalToolControl)tool, isCopyValue);
                case ToolType.Shunt:
                    return new Shunt((NormalToolControl)tool, isCopyValue);
                case ToolType.HighBandwidth:
                    // The two bandwidth tools take a SwitchMatrixToolControl source and
                    // MMRRegister takes its own class, so these casts differ from the
                    // NormalToolControl casts above; a new tool's case must cast to its copy
                    // constructor's parameter type or it fails with InvalidCastException.
                    return new HighBandwidth((SwitchMatrixToolControl)tool, isCopyValue);
                case ToolType.LowBandwidth:
                    return new LowBandwidth((SwitchMatrixToolControl)tool, isCopyValue);
                case ToolType.MMRRegister:
                    return new MMRRegister((MMRRegister)tool, isCopyValue);
                default:
                    // The message uses tool.ToolName, while the lookup went by the class name.
                    throw new ArgumentException("Unknown tool " + tool.ToolName, "tool");
            }
        }
    }
}
