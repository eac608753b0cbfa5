/*
 * Converts an HTML color code such as "#BE10A0" into a System.Drawing.Color by stripping every "#"
 * and reading three two-digit hexadecimal pairs as red, green and blue.
 */
using System;

namespace Common.Drawing
{
    public class Color
    {
        #region Methods

        /// <summary>
        /// Преобразует HTML code в System.Drawing.Color
        /// </summary>
        /// <param name="hex"></param>
        /// <returns>Объект System.Dtawing.Color</returns>
        public static System.Drawing.Color FromHtmlColor(string hex)
        {
            hex = hex.Replace("#", "");

            // The check runs after removing "#", so "#FFF" fails as "FFF", and "##00FF00" passes
            // because both signs are removed.
            if (hex.Length != 6) throw new Exception(hex + " is not a valid 6-place hexadecimal color code.");

            string r = hex.Substring(0, 2);
            string g = hex.Substring(2, 2);
            string b = hex.Substring(4, 2);

            // The three-argument FromArgb gives a fully opaque color (alpha 255).
            return System.Drawing.Color.FromArgb(HexStringToBase10Int(r), HexStringToBase10Int(g), HexStringToBase10Int(b));
        }

        /// <summary>
        /// A pair that is not valid hexadecimal yields 0 instead of an error, so "BE10ZZ" gives
        /// R=190, G=16, B=0.
        /// </summary>
        protected static int HexStringToBase10Int(string hex)
        {
            int Return = 0;
            try
            {
                // HexStringToBase10Int("BE") = 190
                Return = Convert.ToInt32(hex, 16);
            }
            catch
            {
                Return = 0;
            }
            return Return;
        }

        #endregion

    }
}
