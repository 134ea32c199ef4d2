/*
 * Extends ValuesMap with insert-if-absent, cloning through SQUtils.cloneHashMap and typed readers
 * that return a default for a null object.
 */
namespace QuantAnalyzer.Stats
{
    public class SettingsMap : ValuesMap
    {
        /// <summary>
        /// An existing key keeps its current value.
        /// </summary>
        public void setIfNotExists(string key, object value)
        {
            if (!containsKey(key))
            {
                set(key, value);
            }
        }

        public SettingsMap clone()
        {
            return new SettingsMap { values = SQUtils.cloneHashMap(values) };
        }

        public double getDouble(object obj, double defaultValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            else
            {
                // This is an unboxing cast, so the boxed value must be a double; a boxed int
                // throws InvalidCastException.
                return (double)obj;
            }
        }

        public bool getBoolean(object obj, bool defaultValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            else
            {
                return (bool)obj;
            }
        }

        public int getInt(object obj, int defaultValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            else
            {
                return (int)obj;
            }
        }

        /// <summary>
        /// Behaves the same as getBoolean.
        /// </summary>
        public bool getBool(object obj, bool defaultValue)
        {
            if (obj == null)
            {
                return defaultValue;
            }
            else
            {
                return (bool)obj;
            }
        }
    }
}
