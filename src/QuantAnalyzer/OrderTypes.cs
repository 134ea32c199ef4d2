/*
 * Defines two independent numbering schemes for order kinds, with helpers for each. The sbyte
 * constants (Any = 0, Buy = 1, up to 103) go with the unsuffixed predicates, toString and the
 * parse methods. The int OP_ constants (OP_BUY = 0 up to 8) go with the MQL4 predicates. The same
 * number means different things in the two schemes, so each value must be passed to the helper of
 * its own scheme.
 */
namespace QuantAnalyzer
{
	public class OrderTypes
	{
		/// <summary>
		/// Also what getOppositeType returns for anything other than Buy or Sell.
		/// </summary>
		public const sbyte Any  = 0;	// Any (for finding)
		
		public const sbyte Buy  = 1;	// OP_BUY
		public const sbyte Sell = 2;	// OP_SELL
		
		public const sbyte BuyLimit  = 3;	// OP_BUYLIMIT
		public const sbyte SellLimit = 4;	// OP_SELLLIMIT
		public const sbyte BuyStop   = 5;	// OP_BUYSTOP
		public const sbyte SellStop  = 6;	// OP_SELLSTOP

		// StopLimit Orders
		public const sbyte BuyStopLimit = 7;
		public const sbyte SellStopLimit= 8;
		
		// Other type of Orders
		public const sbyte Deposit = 9;
		public const sbyte Withdrawal = 10;
		public const sbyte Balance = 11;

		// Orders which we find inside Close Operations. Not used for input
		public const sbyte BuyToCoverStop  = 100;
		public const sbyte BuyToCoverLimit = 101;
		public const sbyte SellToCoverStop = 102;
		public const sbyte SellToCoverLimit= 103;
		
		/// <summary>
		/// OP_BUY is 0, which equals Any above, and OP_SELL is 1, which equals Buy. For example,
		/// isLongOrder(1) is true but isLongOrderMQL4(1) is false.
		/// </summary>
		public const int OP_BUY   = 0;	
		public const int OP_SELL  = 1;

		public const int OP_BUYLIMIT  = 2;
		public const int OP_SELLLIMIT = 3;
		public const int OP_BUYSTOP   = 4;
		public const int OP_SELLSTOP  = 5;

		public const int OP_BALANCE	= 6;
		public const int OP_CREDIT	= 7;
		public const int OP_REBATE	= 8;
		
		public static bool isMarketOrder( sbyte tradeType )
		{
			if( tradeType == Buy || tradeType == Sell ) return true;
			
			return false;
		}

		public static bool isMarketOrderMQL4(int orderType )
		{
			// OP_BALANCE and OP_CREDIT are not market orders here, although Order.isFilledOrder
			// counts them as filled.
			if(orderType== OrderTypes.OP_BUY || orderType== OrderTypes.OP_SELL ) return true;

			return false;
		}
		
		public static bool isLongOrder( sbyte tradeType )
		{
			// Stop-limit buys count as long. Deposit, Withdrawal, Balance and the to-cover codes
			// fall through to false.
			switch( tradeType )
			{
				case Buy:
				case BuyLimit:
				case BuyStop:
				case BuyStopLimit:
					return true;
			}
			
			return false;
		}

		public static bool isLongOrderMQL4(int orderType )
		{
			switch( orderType )
			{
				case OrderTypes.OP_BUY:
				case OrderTypes.OP_BUYLIMIT:
				case OrderTypes.OP_BUYSTOP:
					return true;
			}

			return false;
		}		
		
		public static bool isShortOrder( sbyte tradeType )
		{
			switch( tradeType )
			{
				case Sell:
				case SellLimit:
				case SellStop:
				case SellStopLimit:
					return true;
			}
			
			return false;
		}		

		public static bool isShortOrderMQL4(int orderType )
		{
			switch( orderType )
			{
				case OrderTypes.OP_SELL:
				case OrderTypes.OP_SELLLIMIT:
				case OrderTypes.OP_SELLSTOP:
					return true;
			}

			return false;
		}
		
		public static bool isStopOrder( sbyte orderType )
		{
			// Unlike isLimitOrder, this counts the stop-limit codes 7 and 8 as stop orders.
			return orderType == BuyStop ||
					 orderType == SellStop ||
					 orderType == BuyStopLimit ||
					 orderType == SellStopLimit;
		}

		public static bool isStopOrderMQL4(int orderType )
		{
			if( orderType == OrderTypes.OP_BUYSTOP || orderType == OrderTypes.OP_SELLSTOP ) return true;
			
			return false;
		}
		
		public static bool isLimitOrder( sbyte orderType )
		{
			return orderType == BuyLimit ||
					 orderType == SellLimit;
		}

		public static bool isLimitOrderMQL4(int orderType )
		{
			if( orderType == OrderTypes.OP_BUYLIMIT || orderType == OrderTypes.OP_SELLLIMIT ) return true;

			return false;
		}
		
		public static sbyte getOppositeType( sbyte tradeType )
		{
			// Only the market sides flip; BuyLimit (3), for example, returns Any.
			if( tradeType == Buy ) return Sell;
			if( tradeType == Sell ) return Buy;
			return Any;
		}

		public static string toString( sbyte type )
		{
			if( type == Any ) return "Any";
			if( type == Buy ) return "Buy";
			if( type == Sell ) return "Sell";
			if( type == BuyLimit ) return "BuyLimit";
			if( type == SellLimit ) return "SellLimit";
			if( type == BuyStop ) return "BuyStop";
			if( type == SellStop ) return "SellStop";
			if( type == BuyStopLimit ) return "BuyStopLimit";
			if( type == SellStopLimit ) return "SellStopLimit";
			if( type == Deposit ) return "Deposit";
			if( type == Withdrawal ) return "Withdrawal";
			if( type == Balance ) return "Balance";
			if( type == BuyToCoverStop ) return "BuyToCoverStop";
			if( type == BuyToCoverLimit ) return "BuyToCoverLimit";
			if( type == SellToCoverStop ) return "SellToCoverStop";
			if( type == SellToCoverLimit ) return "SellToCoverLimit";
			// Reached for any unlisted code, including the -1 that the parse methods return.
			return "Unknown";
		}

		public static sbyte parseMT4( string type )
		{
			// Matches exact lowercase text only. "Buy" or "buy " falls to default and gives -1,
			// which no constant uses.
			switch( type )
			{
				case "buy":	return OrderTypes.Buy;
				case "buy stop": return OrderTypes.BuyStop;
				case "buy limit": return OrderTypes.BuyLimit;
				case "sell": return OrderTypes.Sell;
				case "sell stop": return OrderTypes.SellStop;
				case "sell limit": return OrderTypes.SellLimit;
				default: return -1;
			}
		}
		public static sbyte parseMT5( string type )
		{
			// Pending kinds collapse onto their market side, so "sell limit" gives Sell (2) here,
			// where parseMT4 gives SellLimit (4).
			switch( type )
			{
				case "buy":	return OrderTypes.Buy;
				case "buy stop": return OrderTypes.Buy;
				case "buy limit": return OrderTypes.Buy;
				case "sell": return OrderTypes.Sell;
				case "sell stop": return OrderTypes.Sell;
				case "sell limit": return OrderTypes.Sell;
				default: return -1;
			}
		}

	}
}
