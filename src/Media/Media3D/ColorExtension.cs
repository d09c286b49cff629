/*
 * Color helpers for lighting: saturating addition per channel, and modulation of a color by a
 * light.
 */
using System;
using System.Windows.Media;

namespace Dornezo.Windows.Media.Media3D
{
    static class ColorExtension
    {
        public static Color Add(this Color color1, Color color2)
        {
            return Color.FromArgb(
                AddComponent(color1.A, color2.A),
                AddComponent(color1.R, color2.R),
                AddComponent(color1.G, color2.G),
                AddComponent(color1.B, color2.B)
                );
        }

        /// <summary>
        /// Multiplies main by secondary per channel, divides by 255 and scales by scale; alpha
        /// comes from main. Example: R 200, secondary R 128 and scale 1 give round(100.39) = 100.
        /// Results above 255 clamp to 255.
        /// </summary>
        public static Color MultiplyLight(this Color main, Color secondary, double scale)
        {
            double z = scale / 255.0;

            return Color.FromArgb(
                main.A,
                (byte)Math.Min(Math.Round(main.R * secondary.R * z), 255),
                (byte)Math.Min(Math.Round(main.G * secondary.G * z), 255),
                (byte)Math.Min(Math.Round(main.B * secondary.B * z), 255)
                );
        }

        /// <summary>
        /// The sum is clamped to 255; for example 200 + 100 gives 255. Alpha is added the same way.
        /// </summary>
        private static byte AddComponent(byte value1, byte value2)
        {
            int result = value1 + value2;

            if (result != 0)
            {
                if (result % 255 == 0)
                {
                    result = 255;
                }
                else
                {
                    result = Math.Min(255, result);
                }
            }
            return (byte)result;
        }
    }
}
