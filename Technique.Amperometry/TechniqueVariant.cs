/*
 * Selects the amperometry record layout, parameter names and encoded fields.
 */
namespace Technique.Amperometry
{
    public enum TechniqueVariant { AD5940Basic,MeasureWare };
}
