// The GUI imports these namespaces; they hold no model types yet, so each has a placeholder.
namespace SensorExpertModel.Structures
{
    /// <summary>
    /// Placeholder of the namespace
    /// </summary>
    public static class StructuresPlaceholder
    {
    }
}

namespace SensorExpertModel.SensorData
{
    /// <summary>
    /// Placeholder of the namespace
    /// </summary>
    public static class SensorDataPlaceholder
    {
    }
}

namespace SensorExpertModel.SwitchMatrixModel
{
    /// <summary>
    /// Placeholder of the namespace
    /// </summary>
    public static class SwitchMatrixModelPlaceholder
    {
    }
}
