/*
 * Integer parity and int/bool conversions; IsOdd also holds for negatives, as -3 % 2 is -1, which
 * is not 0.
 */
namespace Rennotra.Math
{
    public static class Math
    {
        public static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }

        public static bool IntToBool(int value)
        {
            return value != 0;
        }

        public static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }
    }
}
