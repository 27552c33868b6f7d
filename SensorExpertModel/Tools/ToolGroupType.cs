/*
 * Three kinds of tool group: measurement technique, normal tool, switch matrix.
 */
namespace SensorExpertModel.Tools
{
    public enum ToolGroupType
    {
        MeasurementTechnique,

        NormalTool,

        SwitchMatrix
    }

}
