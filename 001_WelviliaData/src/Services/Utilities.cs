using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;




namespace Welvilia.Data.Services
{
    /// <summary>
    /// Static helpers for CSV output and sequence padding.
    /// </summary>
    public static class Utilities
    {
     
        // -------------------------------
        //       Csv
        // -------------------------------



        #region Csv
        #region Csv From Object list

        /// <summary>
        /// Converts a generic object list to a csv string
        /// </summary>
        public static IEnumerable<string> ToCsv<T>(this IEnumerable<T> objectlist, string separator)
        {
            PropertyInfo[] properties = typeof(T).GetProperties();

            // Each header name is quoted as a field of its own.
            yield return string.Join(separator, properties.Select(p => "\"" + p.Name + "\"").ToArray());

            foreach (var o in objectlist)
            {
                // Null property values become empty fields; each value is HTML-decoded and quoted on
                // its own, quotes inside it doubled, so separators inside values stay in their field.
                yield return string.Join(separator, properties.Select(p => "\"" + HttpUtility.HtmlDecode((p.GetValue(o, null) ?? "").ToString()).Replace("\"", "\"\"") + "\"").ToArray());
            }
        }

        #endregion
        #endregion


        /// <summary>
        /// Pad a sequence with a default fill value.
        /// </summary>
        /// <param name="sequence">The sequence to pad.</param>
        /// <param name="maxElements">Final length</param>
        /// <param name="defaultValue">The fill value defaults to if nothing is passed in.</param>
        public static T[] PadSequence<T>(this T[] sequence, int maxElements, T defaultValue)
        {
            // The length must be saved before Resize, which changes sequence to the new length.
            var length = sequence.Length; // Save the current length 

            System.Array.Resize(ref sequence, maxElements);

            // When maxElements is smaller, Resize truncates and nothing is filled.
            if (length < maxElements)
            {
                for (int i = length; i < maxElements; i++)
                {
                    sequence[i] = defaultValue;

                }
            }

            return sequence;
        }

    }


}
