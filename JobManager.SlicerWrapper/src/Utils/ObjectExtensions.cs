/*
 * Membership test that reports whether a value occurs in a sequence via Contains; the params
 * overload forwards its array to the sequence overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JobManager.SlicerWrapper.Utils
{
    public static class ObjectExtensions
    {
        public static bool In<T>(this T instance, IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            return collection.Contains(instance);
        }

        public static bool In<T>(this T instance, params T[] collection)
        {
            // An explicit null array reaches the other overload as null and raises
            // ArgumentNullException there.
            return instance.In(collection.AsEnumerable());
        }
    }
}
