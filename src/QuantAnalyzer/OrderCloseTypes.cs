/*
 * Defines sbyte codes for how an order was closed, maps them to display text, tells whether a
 * close counts as realized, and converts MT4 close text into these codes.
 */
using System;

namespace QuantAnalyzer
{
    public class OrderCloseTypes
    {
		public const sbyte Manual = 1;
        public const sbyte SL = 2;
        public const sbyte PT = 3;
        public const sbyte EndTest  = 4;
        public const sbyte EOD = 5;
        public const sbyte Expired = 6;
        public const sbyte Reversed = 7;
        public const sbyte Deleted = 8;
        public const sbyte Replaced = 9;
        public const sbyte OCA = 11;
        public const sbyte Commission = 12;

        /// <summary>
        /// Any code not listed here, including 0 and 10, maps to "Unknown".
        /// </summary>
        public static String toString(sbyte closeType)
        {
            switch(closeType) {
                case Manual:
                   
                    return "Manual";
                case SL:
                  
                    return "SL";
                case PT:
                  
                    return "PT";
                case EndTest:
                  
                    return "EndTest";
                case EOD:
                   
                    return "End Of Day/Range";
                case Expired:
                    return "Expired";
                case Reversed:
                    return "Reversed";
                case Deleted:
                    return "Deleted";
                case Replaced:
                    return "Replaced";
                case OCA:
                    return "OCA";
                case Commission:
                    return "Commission";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Only Expired counts as not realized; every other code, unknown ones included, returns
        /// true.
        /// </summary>
        public static Boolean wasRealized(sbyte closeType)
        {
            if (closeType == Expired) {
                return false;
            }
            return true;
        }



        /// <summary>
        /// The match is case-sensitive. "close" and "delete" both give Manual, and "close at stop"
        /// gives EndTest. Unmatched text returns 0, which toString shows as "Unknown".
        /// </summary>
        public static sbyte parseMT4(String type)
        {
            switch (type)
            {
                case "close":
                    return Manual;
                case "close at stop":
                    return EndTest;
                case "t/p":
                    return PT;
                case "s/l":
                    return SL;
                case "delete":
                    return Manual;

                default:
                    return 0;
            }
        }
    }
}
