using System.Globalization;

namespace LorroVel.nStations.FrameWork
{
    /// <summary>
    /// Short number formats for the HUD.
    /// </summary>
    public static class UnityFmt
    {
        /// <summary>
        /// A resource amount in at most a few characters: below 1000 as is, then in thousands
        /// ("k") or millions ("M") with one decimal cut, not rounded, so 12345 gives "12.3k",
        /// 1000 gives "1k" and 2500000 gives "2.5M".
        /// </summary>
        public static string Res2Txt(int amount)
        {
            long abs = System.Math.Abs((long)amount);
            if (abs < 1000)
            {
                return amount.ToString(CultureInfo.InvariantCulture);
            }
            if (abs < 1000000)
            {
                return Scale(amount, 1000) + "k";
            }
            return Scale(amount, 1000000) + "M";
        }

        private static string Scale(int amount, int unit)
        {
            // Whole tenths of the unit, cut towards zero.
            int tenths = amount / (unit / 10);
            return (tenths / 10.0).ToString("0.#", CultureInfo.InvariantCulture);
        }
    }
}
