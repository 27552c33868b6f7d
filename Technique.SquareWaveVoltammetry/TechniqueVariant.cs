/*
 * Two technique variants; values match the stored integer setting cast from.
 */
namespace Technique.SquareWaveVoltammetry
{
    public enum TechniqueVariant
    {
        AD5940Basic = 0,
        MeasureWare = 1,
    }
}
