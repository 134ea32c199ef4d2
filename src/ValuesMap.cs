/*
 * String-keyed store of boxed values in a Hashtable. The typed getters each have their own rule
 * for a missing key or a differently typed value. Some return a default, some a sentinel, and some
 * throw on an unboxing cast. Subclasses such as Result use it directly through the protected
 * values field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats
{
    public class ValuesMap
    {
        /// <summary>
        /// Sentinels for absent values. In this class only DOUBLE_MISSING is returned, by
        /// getDouble.
        /// </summary>
        public const sbyte BYTE_MISSING = -99;
        public const int INT_MISSING = -999999999;
        public const long LONG_MISSING = -999999999L;
        public const double DOUBLE_MISSING = -999999999d;
        public const float FLOAT_MISSING = -1000000000f;

        protected Hashtable values = new Hashtable();

        public void set(String key, Object value)
        {
            // Replaces an existing entry; Add alone would throw on a key that is already there.
            if (values.ContainsKey(key))
            {
                values.Remove(key);
                values.Add(key, value);
            }
            else
            {
                values.Add(key, value);
            }
        }

        public Object get(String key)
        {
            // Returns null for a missing key.
            return values[key];
        }

        public object get(String key, object defaultValue)
        {
            if (values.ContainsKey(key))
            {
                return values[key];
            }
            return defaultValue;
        }

        public bool containsKey(String key)
        {
            return values.ContainsKey(key);
        }

        public List<String> keySet()
        {
            return values.Keys.Cast<string>().ToList();
        }

        public void clear()
        {
            values.Clear();
        }

        /// <summary>
        /// Returns Int32. Missing: 0
        /// </summary>
        public int getInt(String key)
        {
            if (!containsKey(key))
            {
                return 0;
            }

            Object valueObj = get(key);
            // A stored double is truncated toward zero: 3.9 gives 3 and -3.9 gives -3. Any other
            // type must be a boxed int, or the unboxing cast throws.
            if (valueObj is double)
            {
                return (int)(double)valueObj;
            }
            return (int)valueObj;
        }

        /// <summary>
        /// Returns Boolean. Missing: false
        /// </summary>
        public bool getBoolean(String key)
        {
            if (!containsKey(key))
            {
                return false;
            }

            Object valueObj = get(key);
            // Any non-bool value reads as false instead of throwing.
            if (!(valueObj is bool))
            {
                return false;
            }
            return (bool) valueObj;
        }

        /// <summary>
        /// Returns Long. Missing: 0
        /// </summary>
        public long getLong(String key)
        {
            // Unboxing needs an exact long, so a stored int throws here.
            return containsKey(key) ? (long) get(key) : 0L;
        }

        /// <summary>
        /// Returns Int32. Missing: defaultValue
        /// </summary>
        public int getInt(String key, int defaultValue)
        {
            if (values == null || !values.ContainsKey(key))
            {
                return defaultValue;
            }

            Object valueObj = get(key);
            if (valueObj is double)
            {
                return (int)(double)valueObj;
            }

            return (int) get(key);
        }

        /// <summary>
        /// Returns String. Missing: null
        /// </summary>
        public String getString(String key)
        {
            // Returns null when missing; a non-string value throws on the cast.
            return (String) get(key);
        }

        /// <summary>
        /// Returns String. Missing: defaultValue
        /// </summary>
        public String getString(String key, String defaultValue)
        {
            if (values == null || !values.ContainsKey(key))
            {
                return defaultValue;
            }
            return (String) values[key];
        }

        public void setString(String key, String value)
        {
            set(key, value);
        }

        /// <summary>
        /// Returns Double. Missing: DOUBLE_MISSING
        /// </summary>
        public double getDouble(String key)
        {
            if (values == null)
            {
                return DOUBLE_MISSING;
            }

            // Unboxing needs an exact double, so other numeric types land in the catch and are
            // converted. Example: a stored int 5 gives 5.0. A missing key fails the cast on null
            // and ends as DOUBLE_MISSING.
            try
            {
                return (double) values[key];
            }
            catch (Exception)
            {
                //if saved as sbyte, short or int, convert it...
                object o = values[key];
                if (o is sbyte) return Convert.ToDouble((sbyte)o);
                if (o is short) return Convert.ToDouble((short)o);
                if (o is int) return Convert.ToDouble((int)o);
                if (o is long) return Convert.ToDouble((long)o);
                if (o is float) return Convert.ToDouble((float)o);
                return DOUBLE_MISSING;
            }
        }

        /// <summary>
        /// Returns Double. Missing: defaultValue
        /// </summary>
        public double getDouble(String key, double defaultValue)
        {
            if (values == null || !values.ContainsKey(key))
            {
                return defaultValue;
            }
            // Falls through to getDouble(key), so a non-numeric value still yields DOUBLE_MISSING,
            // not the default.
            return getDouble(key);
        }

        /// <summary>
        /// Returns Boolean. Missing: defaultValue
        /// </summary>
        public bool getBoolean(String key, bool defaultValue)
        {
            if (values == null || !values.ContainsKey(key))
            {
                return defaultValue;
            }

            if (!values.ContainsKey(key))
            {
                return false;
            }
            // Unlike getBoolean(key), a non-bool value throws on this cast.
            return (bool) values[key];
        }

        public String[] getAllKeys()
        {
            String[] keys = new String[values.Keys.Count];
            int i = 0;
            // The key order is Hashtable enumeration order, not insertion order.
            foreach(String key in values.Keys)
            {
                keys[i++] = key;
            }
            return keys;
        }

        protected bool isInArray(String key, String[] ignoredKeys)
        {
            for (int i = 0; i < ignoredKeys.Length; i++)
            {
                // The match is exact and case-sensitive.
                if (key.Equals(ignoredKeys[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always returns a plain ValuesMap, even when called on a subclass.
        /// </summary>
        public ValuesMap clone()
        {
            return new ValuesMap
            {
                values = SQUtils.cloneHashMap(values)
            };
        }
        
    }
}
