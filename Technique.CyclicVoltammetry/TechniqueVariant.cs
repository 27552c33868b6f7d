/*
 * Selects which device variant's parameters and result layout the code uses.
 */
namespace Technique.CyclicVoltammetry
{
    public enum TechniqueVariant
    {
        AD5940Basic = 0,
        MeasureWare = 1
    }
}
