/*
 * Converts floats and doubles to and from text that uses a period as the decimal separator,
 * whatever the current culture.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;

using System.Globalization;

namespace CampaignGenerator
{
    public class Local
    {
        public static float StringToFloat(string floatstring)
        {
            try
            {
                // Invariant parsing accepts "1.5"; on failure the input is logged and retried
                // under the current culture with periods swapped for commas, and if that retry
                // also throws, the exception reaches the caller.
                return Convert.ToSingle(floatstring, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.WriteToLog("Failed to convert float to string: " + floatstring + ":" + ex.Message);
                // wrong locale answer, try converting to use ,
                return Convert.ToSingle(floatstring.Replace(".", ","));
            }
        }

        public static string FloatToString(float value)
        {
            // Formats with the current culture, then turns any comma into a period, so 1.5 in a
            // comma-decimal culture yields "1.5".
            return value.ToString().Replace(",", ".");
        }
        public static string FloatToString(float value, string format)
        {
            return value.ToString(format).Replace(",", ".");
        }
        public static string DoubleToString(double value, string format)
        {
            return value.ToString(format).Replace(",", ".");
        }
    }
}
