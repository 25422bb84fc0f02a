using System;
using System.Globalization;
using System.Linq;

namespace BaseLibrary
{
    /// <summary>
    /// Provides alternative methods for parsing and convertting strings into numbers.
    /// </summary>
    public class Parse
    {
        public static string    LastErrorMessageStatic { get; internal set; } = "";
        public static Exception LastExceptionStatic    { get; internal set; } = null;

        /// <summary>
        /// A robust version for parsing a string into a float, includes the treatment of "Overflow" strings.
        /// </summary>
        /// <param name="text">The text that suppsoedly shoud hold a floating value.</param>
        /// <param name="defaultValue">Will be used if the text failed to parse.</param>
        /// <param name="overflow">Will be used if the text contained overflow as contens.</param>
        /// <param name="value">Will contain the actual value on exit</param>
        /// <returns>True if tzhe process was successful, false otherwise. Details will be stored using the static variables
        /// LastErrorMessageStatic and LastExceptionStatic.</returns>
        public static bool TryParse(string text, float defaultValue, float overflow, out float value)
        {
            var success = false;
            value = 0.0f;

            try
            {
                // Any text containing "overflow", in any case, gives the overflow value and counts
                // as success. A null text throws here, is caught, and returns false with value 0.
                if (text.ToLower().Contains("overflow"))
                {
                    value   = overflow;
                    success = true;
                }
                else
                {

                    // Order of attempts: invariant culture first ("1.5"), then the current
                    // culture, then the installed UI culture's separator swapped for ".", then "."
                    // swapped for that separator. For a German UI culture, "1,5" is rewritten as
                    // "1.5".
                    if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        success = true;
                    }
                    else
                    {
                        // Failed, thus not using decimal seperators in the usual sence.

                        var invariant = text;
                        if (float.TryParse(invariant, NumberStyles.Float, null, out value))
                        {
                            success = true;
                        }
                        else
                        {
                            invariant = text.Replace(CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator, ".");
                            if (float.TryParse(invariant, NumberStyles.Float, null, out value))
                            {
                                success = true;
                            }
                            else
                            {
                                invariant = text.Replace(".", CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator);
                                if (float.TryParse(invariant, NumberStyles.Float, null, out value))
                                {
                                    success = true;
                                }
                            }

                            if (!success)
                            {
                                // The default is applied only when every attempt fails. After a
                                // caught exception, value stays 0, not the default.
                                value = defaultValue;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LastErrorMessageStatic = "Failed to parse float value from '" + text + "'.";
                LastExceptionStatic  = exception;
            }
            return success;
        }


        public static bool TryParse(string text, int defaultValue, int overflow, out int value)
        {
            var success = false;
            value = 0;

            try
            {
                if (text.ToLower().Contains("overflow"))
                {
                    value = overflow;
                    success = true;
                }
                else
                {
                    // Surrounding whitespace is trimmed and the current culture is used. On
                    // failure, value becomes defaultValue and false is returned.
                    if (Int32.TryParse(text.Trim(), NumberStyles.Integer, null, out value))
                    {
                        success = true;
                    }
                    else
                    {
                        value = defaultValue;
                    }
                }
            }
            catch (Exception exception)
            {
                LastErrorMessageStatic = "Failed to parse integer value from '" + text + "'.";
                LastExceptionStatic = exception;
            }
            return success;
        }


        public static bool TryParse(string text, uint defaultValue, uint overflow, out uint value)
        {
            var success = false;
            value = 0;

            try
            {
                if (text.ToLower().Contains("overflow"))
                {
                    value   = overflow;
                    success = true;
                }
                else
                {
                    // Assumes text like "xxx-xxx" or "yyy" (e.g. RigId)
                    // Hence we need to remove all non-digit characters and then try to parse the string into a number.

                    text = new string(text.Where(char.IsDigit).ToArray());
                    if (uint.TryParse(text, NumberStyles.Integer, null, out value))
                    {
                        success = true;
                    }
                    else
                    {
                        value = defaultValue;
                    }
                }
            }
            catch (Exception exception)
            {
                LastErrorMessageStatic = "Failed to parse unsigned integer value from '" + text + "'.";
                LastExceptionStatic = exception;
            }
            return success;
        }

    }
}
