using System;

namespace GartaLio.ObmeLio
{
    public static class CEnumUtils
    {
        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// Only a defined name parses; null, numbers and unknown names give false.
        /// </summary>
        public static bool TryParse<T>(string aValue, out T aResult) where T : struct
        {
            if (aValue != null && Enum.IsDefined(typeof(T), aValue))
            {
                aResult = (T)Enum.Parse(typeof(T), aValue);
                return true;
            }
            aResult = default(T);
            return false;
        }
    }
}
