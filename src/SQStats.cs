/*
 * Stores statistics by string key in one of two ways. Keys that StatsKeyCache knows have a fixed
 * type and slot in typed arrays sized from the cache counts. Other keys go to per-type Hashtables
 * keyed by an int index. Every getter and setter converts between int, long and double as needed,
 * so a key can be read in any of the three types. Setters for unknown keys store under the index
 * from StatsKeyCache.registerKey, while getters and containsKey look unknown keys up by the
 * string's hash code.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Linq;
using System.Windows.Forms;

namespace QuantAnalyzer.Stats
{
	public class SQStats
	{
		/// <summary>
		/// Array sizes come from the cache counts when the instance is built, and each known key's
		/// index points into the array of its type.
		/// </summary>
		private int[] intValues = new int[StatsKeyCache.getIntsCount()];
		private double[] doubleValues = new double[StatsKeyCache.getDoublesCount()];
		private long[] longValues = new long[StatsKeyCache.getLongsCount()];
		/// <summary>
		/// Values are boxed, so a read must unbox them as the exact type that was stored.
		/// </summary>
		private Hashtable unknownIntsMap = new Hashtable();
		private Hashtable unknownDoublesMap = new Hashtable();
		private Hashtable unknownLongsMap = new Hashtable();
		/// <summary>
		/// Only set(string, object) writes here, and copyValuesFrom does not copy it.
		/// </summary>
		private Hashtable objectMap = new Hashtable();

		public virtual double getDouble(string key)
		{
			return getDouble(key, 0);
		}

		public virtual double getDouble(string key, double valueIfNotFound)
		{
			// A known key reads its own typed slot and widens it to double, so an int slot holding
			// 3 gives 3.0.
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			if (info != null)
			{
				// Any other type code throws.
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						return intValues[info.index];
					case StatsKeyCache.TypeDouble:
						return doubleValues[info.index];
					case StatsKeyCache.TypeLong:
						return longValues[info.index];
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			else
			{
				// An unknown key is tried in the double, int and long maps in that order, and the
				// first match wins.
				int idx = key.GetHashCode();
				if (unknownDoublesMap.ContainsKey(idx))
				{
					// Hashtable values are boxed, so each map is unboxed as the type it holds
					// before it is widened.
					return (double)unknownDoublesMap[idx];
				}
				if (unknownIntsMap.ContainsKey(idx))
				{
					return (int)unknownIntsMap[idx];
				}
				if (unknownLongsMap.ContainsKey(idx))
				{
					return (long)unknownLongsMap[idx];
				}

				return valueIfNotFound;
			}
		}

		public virtual void set(string key, object value)
		{
			try
			{
				// Values go under the index from registerKey. If that call throws, the string's
				// hash code is used as the index instead.
				int idx = StatsKeyCache.registerKey(key);
				// Removing and adding again replaces any value already stored under the index.
				if (objectMap.ContainsKey(idx))
				{
					objectMap.Remove(idx);
					objectMap.Add(idx, value);
				}
				else
				{
					objectMap.Add(idx, value);
				}
			}
			catch (Exception)
			{
				int idx = key.GetHashCode();
				if (objectMap.ContainsKey(idx))
				{
					objectMap.Remove(idx);
					objectMap.Add(idx, value);
				}
				else
				{
					objectMap.Add(idx, value);
				}
			}
		}

		public virtual void set(string key, int value)
		{
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			// A known key stores the value into the slot of its registered type, converting it if
			// needed.
			if (info != null)
			{
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						intValues[info.index] = value;
						return;
					case StatsKeyCache.TypeDouble:
						doubleValues[info.index] = value;
						return;
					case StatsKeyCache.TypeLong:
						longValues[info.index] = value;
						return;
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			// Keys the cache does not know are stored in the int map under the index that
			// registerKey returns.
			int idx = StatsKeyCache.registerKey(key);
			if (unknownIntsMap.ContainsKey(idx))
			{
				unknownIntsMap.Remove(idx);
				unknownIntsMap.Add(idx, value);
			}
			else
			{
				unknownIntsMap.Add(idx, value);
			}
		}

		public virtual void set(string key, long value)
		{
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			if (info != null)
			{
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						// The cast keeps only the low 32 bits in an unchecked context, so
						// 5000000000 is stored as 705032704.
						intValues[info.index] = (int) value;
						return;
					case StatsKeyCache.TypeDouble:
						doubleValues[info.index] = value;
						return;
					case StatsKeyCache.TypeLong:
						longValues[info.index] = value;
						return;
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			// Keys the cache does not know are stored in the long map under the index that
			// registerKey returns.
			int idx = StatsKeyCache.registerKey(key);
			if (unknownLongsMap.ContainsKey(idx))
			{
				unknownLongsMap.Remove(idx);
				unknownLongsMap.Add(idx, value);
			}
			else
			{
				unknownLongsMap.Add(idx, value);
			}
		}

		public virtual void set(string key, double value)
		{
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			if (info != null)
			{
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						// Casting to an integer type truncates toward zero, so 2.9 is stored as 2
						// and -2.9 as -2.
						intValues[info.index] = (int) value;
						return;
					case StatsKeyCache.TypeDouble:
						doubleValues[info.index] = value;
						return;
					case StatsKeyCache.TypeLong:
						longValues[info.index] = (long) value;
						return;
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			// Keys the cache does not know are stored in the double map under the index that
			// registerKey returns.
			int idx = StatsKeyCache.registerKey(key);
			if (unknownDoublesMap.ContainsKey(idx))
			{
				unknownDoublesMap.Remove(idx);
				unknownDoublesMap.Add(idx, value);
			}
			else
			{
				unknownDoublesMap.Add(idx, value);
			}
		}

		public virtual int getInt(string key)
		{
			return getInt(key, 0);
		}

		public virtual int getInt(string key, int valueIfNotFound)
		{
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			if (info != null)
			{
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						return intValues[info.index];
					case StatsKeyCache.TypeDouble:
						// Double slots truncate toward zero, and long slots keep only their low 32
						// bits.
						return (int) doubleValues[info.index];
					case StatsKeyCache.TypeLong:
						return (int) longValues[info.index];
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			else
			{
				int idx = key.GetHashCode();
				// Here the int map is tried first, then the double map, then the long map.
				if (unknownIntsMap.ContainsKey(idx))
				{
					return (int) unknownIntsMap[idx];
				}
				if (unknownDoublesMap.ContainsKey(idx))
				{
					// The boxed double must be unboxed as double before the cast, because unboxing
					// it directly as int would throw InvalidCastException.
					return (int) (double) unknownDoublesMap[idx];
				}
				if (unknownLongsMap.ContainsKey(idx))
				{
					return (int) (long) unknownLongsMap[idx];
				}

				return valueIfNotFound;
			}
		}


		public virtual long getLong(string key)
		{
			return getLong(key, 0);
		}

		public virtual long getLong(string key, long valueIfNotFound)
		{
			StatsKeyCache.StatInfo info = StatsKeyCache.getKey(key);
			if (info != null)
			{
				switch (info.type)
				{
					case StatsKeyCache.TypeInt:
						return intValues[info.index];
					case StatsKeyCache.TypeDouble:
						return (long) doubleValues[info.index];
					case StatsKeyCache.TypeLong:
						return longValues[info.index];
					default:
						throw new Exception("Shouldn't get here!");
				}
			}
			else
			{
				int idx = key.GetHashCode();
				// Here the long map is tried first, then the double map, then the int map.
				if (unknownLongsMap.ContainsKey(idx))
				{
					return (long) unknownLongsMap[idx];
				}
				if (unknownDoublesMap.ContainsKey(idx))
				{
					return (long) (double) unknownDoublesMap[idx];
				}
				if (unknownIntsMap.ContainsKey(idx))
				{
					return (int) unknownIntsMap[idx];
				}

				return valueIfNotFound;
			}
		}

		public virtual bool containsKey(string key)
		{
			// A known key counts as present even if it was never set, since its slot simply holds
			// 0.
			if (StatsKeyCache.getKey(key) != null)
			{
				return true;
			}
			int idx = key.GetHashCode();
			if (unknownDoublesMap.ContainsKey(idx))
			{
				return true;
			}
			if (unknownIntsMap.ContainsKey(idx))
			{
				return true;
			}
			if (unknownLongsMap.ContainsKey(idx))
			{
				return true;
			}
			return false;
		}

		public virtual void copyValuesFrom(SQStats sourceStats)
		{
			//copy all int values
			for (int i = 0; i < intValues.Length; i++)
			{
				// This assumes the source arrays are at least as long as these, which holds when
				// both were sized from the same cache counts.
				intValues[i] = sourceStats.intValues[i];
			}
			//copy all double values
			for (int i = 0; i < doubleValues.Length; i++)
			{
				doubleValues[i] = sourceStats.doubleValues[i];
			}
			//copy all long values
			for (int i = 0; i < longValues.Length; i++)
			{
				longValues[i] = sourceStats.longValues[i];
			}

			//copy unknown int indices
			foreach (object key in sourceStats.unknownIntsMap.Keys)
			{
				// The maps are merged, not replaced. Entries here that the source lacks are kept,
				// and shared indexes take the source's value.
				unknownIntsMap[key] = sourceStats.unknownIntsMap[key];
			}
			//copy unknown double indices
			foreach (object key in sourceStats.unknownDoublesMap.Keys)
			{
				unknownDoublesMap[key] = sourceStats.unknownDoublesMap[key];
			}
			//copy unknown long indices
			foreach (object key in sourceStats.unknownLongsMap.Keys)
			{
				unknownLongsMap[key] = sourceStats.unknownLongsMap[key];
			}
		}
	}
}
