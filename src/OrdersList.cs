/*
 * Holds a mutable, ordered list of Order objects with list-style access, shuffling, sorting,
 * copying and filtering. All filter overloads lead to one private filter. It turns the result key
 * into symbol, magic number and comment parts through parse_resultKey, using the grouping flags in
 * BrowserForm.user_settings, then keeps orders that match those parts (or are in the portfolio),
 * the direction, the sample type and, if asked, only filled orders. add, remove, shuffle and clear
 * change the internal list in place, while the sort methods and replaceWithList swap in a new
 * list. A list obtained earlier from getAll then no longer reflects this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats
{
    /// <summary>
    /// List of Order objects. 
    /// </summary>
    public class OrdersList
    {

        private const string ORDER_FILE_FORMAT = "SQOrderFileFormat:";
        private const string ConstantAll = "*";

        /**
	     * Description of this instance, used for debugging purposes
	     */
        private string identifier;

        /**
         * The list of Orders.
         */
        private List<Order> list = new List<Order>();

        /**
         * Initializes an empty Orders list and sets its description (identifier). 
         * @param identifier description of this instance, used for debugging purposes
         */
        public OrdersList(string identifier)
        {
            this.identifier = identifier;
            this.list = new List<Order>();
        }

        /**
         * Creates an identifier and inserts all orders from Orders list
         * into this instance.
         * @param identifier description of this instance, used for debugging purposes
         * @param l orders to be inserted into this instance
         */
        public OrdersList(string identifier, List<Order> l)
        {
            this.identifier = identifier;
            // Copies the passed list into a new one, so adding to or removing from l later does
            // not change this instance, though both lists hold the same Order objects.
            list = new List<Order>(l);
        }

        /**
         * Creates an Orders list with specified initial capacity for Orders to store.
         * @param identifier description of this instance, used for debugging purposes
         * @param initialCapacity initial number of Orders to be stored
         */
        public OrdersList(string identifier, int initialCapacity)
        {
            this.identifier = identifier;
            // Only the capacity is set; the list still starts with zero orders, and a negative
            // capacity makes the List constructor throw.
            list = new List<Order>(initialCapacity);
        }

        /**
         * Adds one order to this Orders list.
         * @param o a new Order
         */
        public void add(Order o)
        {
            list.Add(o);
        }

        /**
         * Returns an Order on index index.
         * @param index index of the Order to be obtained
         * @return an Order on index index.
         */
        public Order get(int index)
        {
            // An index below zero or not below size() makes the List indexer throw
            // ArgumentOutOfRangeException.
            return list[index];
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so changes made through it change this
        /// instance until a sort or replaceWithList assigns a different list.
        /// </summary>
        public List<Order> getAll()
        {
            return list;
        }

        /**
         * Spreads the list as if the user shuffled the deck of cards (the list of orders).
         */
        public void shuffle()
        {
            // Fisher–Yates shuffle: walks n down from the end and swaps position n with a random
            // index from 0 to n. Lists with zero or one order are left as they are.
            Random rnd = new Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // Next(n + 1) returns 0..n inclusive, so an order may also stay where it is, which
                // every permutation needs in order to be equally likely.
                int k = rnd.Next(n + 1);
                Order value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /**
         * Removes all orders, then clears the cache where the orders were stored.
         */
        public void clear()
        {
            list.Clear();
            // Clear leaves the capacity allocated; TrimExcess then releases it.
            list.TrimExcess();
        }

        /**
         * 
         * @return size of this Orders list
         */
        public int size()
        {
            return list.Count;
        }

        /**
         * Adds orders to this instance.
         * 
         * @param orders orders to be added to this Orders list
         */
        public void addAll(OrdersList orders)
        {
            // Appends the same Order references, not copies; the other list is left unchanged.
            list.AddRange(orders.list);
        }

        /**
         * replace orders to this instance with orders given.
         * 
         * @param orders orders to be added to this Orders list
         */
        public void replaceWithList(OrdersList orders)
        {
            // The copy is taken before the old list is cleared, so calling this with this instance
            // itself keeps its orders. Any list obtained earlier through getAll is the one cleared
            // here, so it ends up empty.
            List<Order> newList = new List<Order>(orders.list);
            list.Clear();
            list = newList;
        }

        /// <summary>
        /// Keeps matching orders whether filled or not and adds the original Order objects to the
        /// result.
        /// </summary>
        public OrdersList filter(string resultKey, sbyte direction, sbyte sampleType)
        {
            return filter(resultKey, direction, sampleType, false, false);
        }

        public OrdersList filter(string resultKey, sbyte direction, sbyte sampleType, bool onlyFilled)
        {
            return filter(resultKey, direction, sampleType, onlyFilled, false);
        }

        /// <summary>
        /// With cloneOrders set, each match is added as new Order(o) instead of the original
        /// object.
        /// </summary>
        public OrdersList filterWithClone(string resultKey, sbyte direction, sbyte sampleType)
        {
            return filter(resultKey, direction, sampleType, false, true);
        }

        /** Parse resultKey based on filters used.
	     */
        public static Dictionary<string, string> parse_resultKey(string res, Dictionary<string, bool> settings)
        {
            // UnescapeDataString decodes percent escapes but leaves '+' as it is, so the portfolio
            // keys with '+' below are compared literally. A null res throws here.
            res = Uri.UnescapeDataString(res);
            // Any of the three portfolio keys yields three empty parts, whatever grouping flags
            // are set.
            if ((res.Equals(ResultsGroup.Portfolio)) || (res.Equals(ResultsGroup.Portfolio + "+parts+only")) || (res.Equals(ResultsGroup.Portfolio + "+only")))
            {
                return new Dictionary<string, string> { { "symbol", "" }, { "magicN", "" }, { "comment", "" } };
            }
            // Counts the true flags, except filterBalanceOrders. The count (0, 1, 2 or 3 and more)
            // decides how many ':'-separated parts the key must have.
            byte icnt = 0;
            foreach (KeyValuePair<string, bool> key in settings)
            {
                if (!key.Key.Equals("filterBalanceOrders"))
                {
                    icnt += Convert.ToByte(key.Value);
                }
            };
            if (icnt < 1)
            {
                return new Dictionary<string, string> { { "symbol", "" }, { "magicN", "" }, { "comment", "" } };
            }
            else
            {
                // With one flag, the whole key becomes the part for that flag. The check order is
                // symbols, then magic numbers, and the comment part takes it otherwise.
                if (icnt < 2)
                {
                    if (!settings["tradesBySymbols"])
                    {
                        if (!settings["tradesByMagicNumbers"])
                        {
                            return new Dictionary<string, string> { { "symbol", "" }, { "magicN", "" }, { "comment", res } };
                        }
                        else
                        {
                            return new Dictionary<string, string> { { "symbol", "" }, { "magicN", res }, { "comment", "" } };
                        }
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "symbol", res }, { "magicN", "" }, { "comment", "" } };
                    }
                }
                else if (icnt < 3)
                {
                    // Example with tradesBySymbols and tradesByMagicNumbers set: "ABC:7" gives
                    // symbol "ABC" and magicN "7". With symbols and comments, the second part is
                    // the comment; without symbols, the parts are magic number then comment. Any
                    // parts after the second are ignored.
                    string[] tmpArr = res.Split(':');
                    if (tmpArr.Length > 1)
                    {
                        Dictionary<string, string> arr = new Dictionary<string, string> { { "symbol", "" }, { "magicN", "" }, { "comment", "" } };
                        if (settings["tradesBySymbols"])
                        {
                            arr["symbol"] = tmpArr[0];
                            if (settings["tradesByMagicNumbers"])
                            {
                                arr["magicN"] = tmpArr[1];
                            }
                            else
                            {
                                arr["comment"] = tmpArr[1];
                            }
                        }
                        else
                        {
                            arr["magicN"] = tmpArr[0];
                            arr["comment"] = tmpArr[1];
                        }
                        return arr;
                    }
                    else
                    {
                        // A key with no ':' while two flags are on cannot be split, so the key,
                        // the flag count and the part count are reported.
                        throw new Exception("Error parsing input resultKey: " + res + ". Number of used filters: " + icnt + ". Lenght of parsed string array: " + tmpArr.Length);
                    }
                }
                else
                {
                    // With three or more flags the key is read as symbol:magic:comment, e.g.
                    // "ABC:7:note". Parts after the third are ignored, and fewer than three parts
                    // throw.
                    string[] tmpArr = res.Split(':');
                    if (tmpArr.Length > 2)
                    {
                        return new Dictionary<string, string> { { "symbol", tmpArr[0] }, { "magicN", tmpArr[1] }, { "comment", tmpArr[2] } };
                    }
                    else
                    {
                        throw new Exception("Error parsing input resultKey: " + res + ". Number of used filters: " + icnt + ". Lenght of parsed string array: " + tmpArr.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Tests each order in list order, with the cheapest rejections first: grouping parts (or
        /// portfolio membership), then direction, sample type and filled state. Each order that
        /// passes is added once, either as the original or as new Order(o).
        /// </summary>
        private OrdersList filter(string resultKey, sbyte direction, sbyte sampleType, bool onlyFilled, bool cloneOrders)
        {
            // Parsing runs before any order is looked at, so an unparsable key throws without
            // building a partial result.
            Dictionary<string, string> parsed_resultKey = parse_resultKey(resultKey, BrowserForm.user_settings);  // throws exception if unable to parse resultKey
            OrdersList output = new OrdersList("FilteredOL");
            bool notPortfolio = true;
            // Only the exact key "Portfolio" switches to the IsInPortfolio test; the "+only"
            // variants still go through part matching, with empty parts.
            if (resultKey.Equals("Portfolio"))
            {
                notPortfolio = false;
            }
            // Any direction other than long or short keeps both directions.
            bool directionFilterUsed = direction == Directions.Short || direction == Directions.Long;
            // The full sample means all samples.
            bool sampleFilterUsed = sampleType != SampleTypes.FullSample;
            for (int i = 0; i < size(); i++)
            {
                Order o = list[i];
                if (notPortfolio)
                {
                    // Each grouping flag that is on requires the order's value to equal the parsed
                    // part; the magic number is compared through its string form.
                    if ((BrowserForm.user_settings["tradesBySymbols"] && !o.Symbol.Equals(parsed_resultKey["symbol"])) && !resultKey.Equals("Portfolio"))
                    {
                        continue;
                    }
                    if ((BrowserForm.user_settings["tradesByMagicNumbers"] && !o.MagicNumber.ToString().Equals(parsed_resultKey["magicN"])) && !resultKey.Equals("Portfolio"))
                    {
                        continue;
                    }
                    if ((BrowserForm.user_settings["tradesByComments"] && !o.Comment.Equals(parsed_resultKey["comment"])) && !resultKey.Equals("Portfolio"))
                    {
                        continue;
                    }
                }
                else
                {
                    // Portfolio mode keeps only orders whose IsInPortfolio is non-zero.
                    if(o.IsInPortfolio == 0)
                    {
                        continue;
                    }
                }
                if (directionFilterUsed)
                {
                    // A long order passes only when direction is zero or positive, a short order
                    // only when it is zero or negative, and an order that is neither passes either
                    // way.
                    if (
                        (!OrderTypes.isLongOrderMQL4(o.OrderType) || direction >= 0)
                        && (!OrderTypes.isShortOrderMQL4(o.OrderType) || direction <= 0)
                    )
                    {
                        if (sampleFilterUsed)
                        {
                            // The sample filter needs exact equality between the requested type
                            // and the order's SampleType.
                            if (sampleType == o.SampleType)
                            {
                                if (onlyFilled)
                                {
                                    // isFilledOrder is consulted only when onlyFilled was
                                    // requested.
                                    if (o.isFilledOrder())
                                    {
                                        if (cloneOrders)
                                        {
                                            output.add(new Order(o));
                                        }
                                        else
                                        {
                                            output.add(o);
                                        }
                                    }
                                }
                                else
                                {
                                    if (cloneOrders)
                                    {
                                        output.add(new Order(o));
                                    }
                                    else
                                    {
                                        output.add(o);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (onlyFilled)
                            {
                                if (o.isFilledOrder())
                                {
                                    if (cloneOrders)
                                    {
                                        output.add(new Order(o));
                                    }
                                    else
                                    {
                                        output.add(o);
                                    }
                                }
                            }
                            else
                            {
                                if (cloneOrders)
                                {
                                    output.add(new Order(o));
                                }
                                else
                                {
                                    output.add(o);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same sample, filled and clone tests as in the branch above, without the
                    // direction test.
                    if (sampleFilterUsed)
                    {
                        if (sampleType == o.SampleType)
                        {
                            if (onlyFilled)
                            {
                                if (o.isFilledOrder())
                                {
                                    if (cloneOrders)
                                    {
                                        output.add(new Order(o));
                                    }
                                    else
                                    {
                                        output.add(o);
                                    }
                                }
                            }
                            else
                            {
                                if (cloneOrders)
                                {
                                    output.add(new Order(o));
                                }
                                else
                                {
                                    output.add(o);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (onlyFilled)
                        {
                            if (o.isFilledOrder())
                            {
                                if (cloneOrders)
                                {
                                    output.add(new Order(o));
                                }
                                else
                                {
                                    output.add(o);
                                }
                            }
                        }
                        else
                        {
                            if (cloneOrders)
                            {
                                output.add(new Order(o));
                            }
                            else
                            {
                                output.add(o);
                            }
                        }
                    }
                }
            }
            // The result is a new list named "FilteredOL"; the source list is never changed.
            return output;
        }

        /**
         * Returns true if this Orders list doesn't have any Order, false otherwise.
         */
        public bool isEmpty()
        {
            return !list.Any();
        }

        /**
         * Cloning of this instance.
         * @return a clone of this instance
         */
        public OrdersList clone()
        {
            // Shallow copy: a new list holding the same Order objects, with ".cloned" appended to
            // the identifier. cloneOrders makes new Order objects instead.
            OrdersList ol = new OrdersList(this.identifier + ".cloned");
            ol.addAll(this);
            return ol;
        }

        /**
         * Removes order stored on this instance at index.
         * @param index the index of order to remove
         */
        public void remove(int index)
        {
            // Later orders shift down by one index; an index out of range throws.
            list.RemoveAt(index);
        }


        private int getDuration(Order order)
        {
            // The difference of CloseTime and OpenTime is divided by 1000 into seconds and capped
            // at int.MaxValue before the cast; for example, 90000 becomes 90.
            long duration = (order.CloseTime - order.OpenTime) / 1000; // [s]
            return (int)(duration < int.MaxValue ? duration : int.MaxValue);
        }

        /**
         * Deep copy of this OrderList
         * @return Copy of this OrderList
         */
        public OrdersList cloneOrders()
        {
            // Each order is added as new Order(order), so both the list and its Order objects are
            // new. The copy is named "clone" whatever this instance's identifier is.
            OrdersList clone = new OrdersList("clone");
            Order order;
            for (int i = 0; i < this.size(); i++)
            {
                order = this.get(i);
                clone.add(new Order(order));
            }
            return clone;
        }

        public bool contains(Order o)
        {
            // Uses Order's Equals through List.Contains.
            return list.Contains(o);
        }

        public void sort(Comparer<Order> comparator)
        {
            // List.Sort is not stable, so orders the comparer sees as equal may change their
            // relative order.
            list.Sort(comparator);
        }

        public void sortPortfolioOrdersByOpenTime()  
        {
            // OrderBy is stable, so orders with equal OpenTime keep their current relative order;
            // the sorted copy replaces the internal list.
            this.list = this.list.OrderBy(o => o.OpenTime).ToList();
        }

        public void sortPortfolioOrdersByCloseTime() 
        {
            this.list = this.list.OrderBy(o => o.CloseTime).ToList();
        }

        public void sortOrdersByColumnId(int columnId, bool asc)
        {
            // Column ids 0–15 map to field names of Order, which are read by reflection. An id
            // outside this table throws KeyNotFoundException, and GetField(string) finds only
            // public fields.
            var columnsOrder = new Dictionary<int, string>
            {
                { 0, "Ticket" },
                { 1, "Symbol" },
                { 2, "OrderType" },
                { 3, "OpenTime" },
                { 4, "OpenPrice" },
                { 5, "Size" },
                { 6, "CloseTime" },
                { 7, "ClosePrice" },
                { 8, "PL" },
                { 9, "AccountBalance" },
                { 10, "SampleType" },
                { 11, "MCloseType" },
                { 12, "MAE" },
                { 13, "MFE" },
                { 14, "MTimeSpan" },
                { 15, "Comment" }
            };

            // asc picks OrderBy or OrderByDescending; both are stable. The field values are
            // compared as objects with the default comparer, so they must be comparable with each
            // other.
            if (asc)
                this.list = this.list.OrderBy(x => x.GetType().GetField(columnsOrder[columnId]).GetValue(x)).ToList();
            else
                this.list = this.list.OrderByDescending(x => x.GetType().GetField(columnsOrder[columnId]).GetValue(x)).ToList();
        }

    }
}
