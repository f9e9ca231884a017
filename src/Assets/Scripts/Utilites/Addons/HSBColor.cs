/*
 * Converts a colour between RGB and hue, saturation and brightness, keeping alpha as it is.
 * FromColor takes brightness from the largest channel and hue from which channel is largest, in
 * sixths of a turn; ToColor clamps its inputs and rebuilds the channels from one of six hue
 * sectors.
 */
using UnityEngine;

namespace Assets.Scripts.Utilites.Addons
{
    /// <summary>
    /// A colour as hue, saturation and brightness (each 0..1) with alpha.
    /// </summary>
    public struct HSBColor
    {
        public float h;
        public float s;
        public float b;
        public float a;

        public static HSBColor FromColor(Color color)
        {
            var result = new HSBColor { a = color.a };
            var max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            var min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
            var delta = max - min;
            result.b = max;
            // Black and greys keep hue and saturation 0, so they convert back to the same grey.
            if (max <= 0f || delta <= 0f)
            {
                return result;
            }
            result.s = delta / max;
            float hue;
            // Hue lands in -1..1 when red is largest, 1..3 for green and 3..5 for blue; for
            // example (1, 0.5, 0) gives 0.5, then 0.5/6 ≈ 0.083.
            if (color.r >= max)
            {
                hue = (color.g - color.b) / delta;
            }
            else if (color.g >= max)
            {
                hue = 2f + (color.b - color.r) / delta;
            }
            else
            {
                hue = 4f + (color.r - color.g) / delta;
            }
            hue /= 6f;
            // Red largest with blue above green gives a negative hue, wrapped into 0..1.
            result.h = hue < 0f ? hue + 1f : hue;
            return result;
        }

        public static Color ToColor(HSBColor hsbColor)
        {
            var brightness = Mathf.Clamp01(hsbColor.b);
            var saturation = Mathf.Clamp01(hsbColor.s);
            if (saturation <= 0f)
            {
                return new Color(brightness, brightness, brightness, hsbColor.a);
            }
            // Hue is wrapped into 0..1 first, so 1.25 acts as 0.25; f is the position inside the
            // sector.
            var sector = (hsbColor.h - Mathf.Floor(hsbColor.h)) * 6f;
            var i = (int)Mathf.Floor(sector);
            var f = sector - i;
            var p = brightness * (1f - saturation);
            var q = brightness * (1f - saturation * f);
            var t = brightness * (1f - saturation * (1f - f));
            // Tracing h 0.083, s 1, b 1: sector 0.5, i 0, f 0.5, t 0.5, p 0, giving (1, 0.5, 0);
            // default takes sector 5.
            switch (i)
            {
                case 0:
                    return new Color(brightness, t, p, hsbColor.a);
                case 1:
                    return new Color(q, brightness, p, hsbColor.a);
                case 2:
                    return new Color(p, brightness, t, hsbColor.a);
                case 3:
                    return new Color(p, q, brightness, hsbColor.a);
                case 4:
                    return new Color(t, p, brightness, hsbColor.a);
                default:
                    return new Color(brightness, p, q, hsbColor.a);
            }
        }
    }
}
