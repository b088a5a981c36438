/*
 * A process-wide mutable static flag, true by default.
 */
namespace LorleVik.GMLParser
{
    public static class Utils
    {
        public static bool countParcelLandUs = true;
    }
}
