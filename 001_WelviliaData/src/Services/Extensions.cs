/*
 * Query shuffling, lenient int parsing and one-hot array building helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvilia.Data.Services
{
    public static class Extensions
    {

        public static IQueryable<T> OrderByRandom<T>(this IQueryable<T> query)
        {
            // New Guid per element shuffles order on each run.
            return query.OrderBy(q => Guid.NewGuid());
        }


        public static int ToInt(this string theString, int def = 0)
        {
            int value;

            // Returns def for null, empty or non-numeric input, e.g. "12a" gives 0.
            return int.TryParse(theString, out value) ? value : def;
        }



        /// <summary>
        /// Crea un array tutto con valore default tranne alla posizione indicata con il valore
        /// </summary>
        public static T[] DummyArray<T>(int size, T defValue, T value, int index)
        {
            List<T> list = new List<T>();
            for (int i = 0; i < size; i++) { list.Add(defValue); }

            // Index outside 0..size-1 throws ArgumentOutOfRangeException; DummyArray(4,0,1,2)
            // gives [0,0,1,0].
            list[index] = value;
            return list.ToArray();
        }






    }




}
