/*
 * Describes one combination of direction, PL type and sample type and maps it to a fixed string
 * key through createKey. createKey packs the three sbyte codes into one int and looks that number
 * up in a table of preset strings. The constructor and set both recompute the key, so getKey and
 * toString always match the current three values. A combination not in the table makes createKey
 * throw, so constructing or setting it fails.
 */
using System;

namespace QuantAnalyzer.Stats
{
    /// <summary>
    /// Contains one of all possible combinations of PL sample and stats direction (e.g.: buy trades on oos sample)
    /// </summary>
    public class StatsTypeCombination
    {
        private sbyte direction;
        private string key;
        /// <summary>
        /// These initial values are overwritten by the constructor.
        /// </summary>
        private sbyte plType = PlTypes.Money;
        private sbyte sampleType = SampleTypes.FullSample;

        public StatsTypeCombination(sbyte direction, sbyte plType, sbyte sampleType)
        {
            this.direction = direction;
            this.plType = plType;
            this.sampleType = sampleType;
            key = createKey(direction, plType, sampleType);
        }

        /// <summary>
        /// Returns this so that one instance can be reused and the call chained.
        /// </summary>
        public StatsTypeCombination set(sbyte direction, sbyte plType, sbyte sampleType)
        {
            this.direction = direction;
            this.plType = plType;
            this.sampleType = sampleType;
            key = createKey(direction, plType, sampleType);
            return this;
        }

        /// <summary>
        /// Each constant's name holds the absolute packed value that createKey computes for its
        /// combination.
        /// </summary>
        private const string Key_62849 = "stats[direction:-1|pl:10|sample:127|]";
        private const string Key_60289 = "stats[direction:-1|pl:20|sample:127|]";
        private const string Key_57729 = "stats[direction:-1|pl:30|sample:127|]";
        private const string Key_2570 = "stats[direction:0|pl:10|sample:10|]";
        private const string Key_5130 = "stats[direction:0|pl:20|sample:10|]";
        private const string Key_7690 = "stats[direction:0|pl:30|sample:10|]";
        private const string Key_68106 = "stats[direction:1|pl:10|sample:10|]";
        private const string Key_70666 = "stats[direction:1|pl:20|sample:10|]";
        private const string Key_73226 = "stats[direction:1|pl:30|sample:10|]";
        private const string Key_2580 = "stats[direction:0|pl:10|sample:20|]";
        private const string Key_5140 = "stats[direction:0|pl:20|sample:20|]";
        private const string Key_7700 = "stats[direction:0|pl:30|sample:20|]";
        private const string Key_68116 = "stats[direction:1|pl:10|sample:20|]";
        private const string Key_70676 = "stats[direction:1|pl:20|sample:20|]";
        private const string Key_73236 = "stats[direction:1|pl:30|sample:20|]";
        private const string Key_62956 = "stats[direction:-1|pl:10|sample:20|]";
        private const string Key_60396 = "stats[direction:-1|pl:20|sample:20|]";
        private const string Key_57836 = "stats[direction:-1|pl:30|sample:20|]";
        private const string Key_62966 = "stats[direction:-1|pl:10|sample:10|]";
        private const string Key_60406 = "stats[direction:-1|pl:20|sample:10|]";
        private const string Key_57846 = "stats[direction:-1|pl:30|sample:10|]";
        private const string Key_68223 = "stats[direction:1|pl:10|sample:127|]";
        private const string Key_70783 = "stats[direction:1|pl:20|sample:127|]";
        private const string Key_73343 = "stats[direction:1|pl:30|sample:127|]";
        private const string Key_2687 = "stats[direction:0|pl:10|sample:127|]";
        private const string Key_5247 = "stats[direction:0|pl:20|sample:127|]";
        private const string Key_7807 = "stats[direction:0|pl:30|sample:127|]";

        public static string createKey(sbyte direction, sbyte plType, sbyte sampleType)
        {
            // Direction goes into bits 16 and up, PL type into bits 8–15 and sample type into the
            // low byte. For 0, 10, 10 this gives 2560 | 10 = 2570; for 1, 10, 10 it gives 65536 +
            // 2560 + 10 = 68106.
            int key = (direction << 16) | (plType << 8) | sampleType;

            if (key < 0)
            {
                // A negative direction makes the packed value negative, so it is negated. For -1,
                // 10, 127: -65536 | 2560 | 127 = -62849, which becomes 62849 and selects
                // Key_62849.
                key *= -1;
            }

            switch (key)
            {
                case 62849:
                    return Key_62849;

                case 60289:
                    return Key_60289;

                case 57729:
                    return Key_57729;

                case 2570:
                    return Key_2570;

                case 5130:
                    return Key_5130;

                case 7690:
                    return Key_7690;

                case 68106:
                    return Key_68106;

                case 70666:
                    return Key_70666;

                case 73226:
                    return Key_73226;

                case 2580:
                    return Key_2580;

                case 5140:
                    return Key_5140;

                case 7700:
                    return Key_7700;

                case 68116:
                    return Key_68116;

                case 70676:
                    return Key_70676;

                case 73236:
                    return Key_73236;

                case 62956:
                    return Key_62956;

                case 60396:
                    return Key_60396;

                case 57836:
                    return Key_57836;

                case 62966:
                    return Key_62966;

                case 60406:
                    return Key_60406;

                case 57846:
                    return Key_57846;

                case 68223:
                    return Key_68223;

                case 70783:
                    return Key_70783;

                case 73343:
                    return Key_73343;

                case 2687:
                    return Key_2687;

                case 5247:
                    return Key_5247;

                case 7807:
                    return Key_7807;

                default:
                    // Any combination not in the table throws, with the packed value in the
                    // message.
                    throw new Exception("Cannot find key " + key);
            }
        }

        public sbyte getDirection()
        {
            return direction;
        }

        public sbyte getPLType()
        {
            return plType;
        }

        public sbyte getSampleType()
        {
            return sampleType;
        }

        public string getKey()
        {
            return this.key;
        }

        /// <summary>
        /// This lowercase method does not override object.ToString, so string conversion of this
        /// object does not call it.
        /// </summary>
        public string toString()
        {
            return key;
        }
    }
}
