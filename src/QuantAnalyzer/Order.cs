/*
 * Holds one trade or account operation as a bag of public fields and answers questions about it.
 * Two type codes sit side by side: Type uses the sbyte codes of OrderTypes (Buy = 1, Sell = 2,
 * ...), while OrderType uses the integer OP_ codes (OP_BUY = 0, OP_SELL = 1, ...), and each
 * predicate reads one or the other. The get...ByType methods pick the money, pips or percent
 * variant of a figure. setFromOrder copies state between instances, and the copy constructor
 * relies on it.
 */
using System;
using System.Text;

namespace QuantAnalyzer
{
	public class Order
	{
		/// <summary>
		/// Sentinel that PL starts with, so an order whose profit was never assigned differs from
		/// one that earned exactly 0.
		/// </summary>
		public static readonly double PL_NOT_DEFINED=-99999999.0;

		public int Ticket;
		public int MOrder=0;
		public string Symbol="";
		public string SetupName="*";
		public string StrategyName="";
		/// <summary>
		/// Direction code in the sbyte OrderTypes scheme, read by isLong and isShort. setFromOrder
		/// does not copy it.
		/// </summary>
		public sbyte Type;
		public sbyte CloseType;
		public sbyte SampleType=SByte.MaxValue;

		public long OriginalOpenTime;
		public sbyte OriginalType;
		public long MTimeSpan=0;
		public double MBalance=0;

		public int MagicNumber;
		public string Comment="";
		public string MCloseType="";

		public double Size;

		public double OriginalPrice;
		public long OpenTime;
		public double OpenPrice;

		/// <summary>
		/// Integer OP_ code. isPendingOrder, isFilledOrder, isBalanceOrder, getDirection and the
		/// ...MQL4 predicates read this field, not Type.
		/// </summary>
		public int OrderType;
		public long CloseTime = 0;
		public double ClosePrice;
		public double StopLoss;
		public double TakeProfit;
		public long Expiration;

		public int Duration;
		public short BarsInTrade;

		public double Profit;
		public double Commision;
		public float  PctPL;
		public float  PctPL_TWR;
		public float  PipsPL;
		/// <summary>
		/// Holds PL_NOT_DEFINED until a loader or setFromOrder assigns it.
		/// </summary>
		public double PL=PL_NOT_DEFINED;
		public float  DD;
		public float  PctDD;
		public float  PipsDD;
		public double CommSwap;
		public bool CommSwapApplied=false;

		public float MAE;
		public float PctMAE;
		public float PipsMAE;
		public float MFE;
		public float PctMFE;
		public float PipsMFE;

		public double AccountBalance;
		public float PctAccountBalance;
		public float PipsAccountBalance;

		public float MonteCarloPctPL=0;
		public float Extra1=0;

		public sbyte IsInPortfolio=1;

		public double worstDailyEquity;

	    public double SymbolpointValue;
	    public double SymboltickSize;
        public int Symboldigits;

		public Order()
		{
		}
		
		public Order( Order o )
		{
			// Goes through setFromOrder, so the copy's Profit, Expiration, Type and
			// worstDailyEquity keep their field defaults instead of taking the source's values.
			setFromOrder( o );
		}
		
		public bool isBalanceOrder()
		{
			// True for OP_BALANCE (6), OP_CREDIT (7), OP_REBATE (8) and any larger code.
			if( OrderType >= OrderTypes.OP_BALANCE ) return true;
			return false;
		}
		
		public bool isCanceledOrder()
		{
			// EndTest counts as cancelled only when the order never filled; Expired, Deleted and
			// Replaced always count.
			if( CloseType == OrderCloseTypes.Expired ||
				CloseType == OrderCloseTypes.Deleted ||
				CloseType == OrderCloseTypes.Replaced ||
				CloseType == OrderCloseTypes.EndTest && !isFilledOrder() ) return true;
			return false;
		}
		
		public bool isPendingOrder()
		{
			// OP_ codes 2 to 5; market, balance and credit orders give false.
			return OrderType==OrderTypes.OP_BUYLIMIT || OrderType==OrderTypes.OP_BUYSTOP || OrderType==OrderTypes.OP_SELLLIMIT || OrderType==OrderTypes.OP_SELLSTOP;
		}
		
		/// <summary>
		/// Any code other than pips and percent falls back to money PL.
		/// </summary>
		public double getPLByType( sbyte plType )
		{
			if( plType == PlTypes.Pips ) return PipsPL;
			
			if( plType == PlTypes.Percent ) return PctPL;
			
			// Money
			return PL;
		}
		
		/// <summary>
		/// Same selection as getPLByType: pips, then percent, otherwise the money drawdown DD.
		/// </summary>
		public double getDDByType( sbyte plType)
		{
			if( plType == PlTypes.Pips ) return PipsDD;
			
			if( plType == PlTypes.Percent ) return PctDD;
			
			// Money
			return DD;
		}

		/// <summary>
		/// Any value other than open time means close time.
		/// </summary>
		public long getTimeByPeriodType( sbyte tradePeriod )
		{
			// We have open time trade period, so return opentime
			if( tradePeriod == TradingPeriodTypes.OpenTime ) return OpenTime;
			
			// Closetime
			return CloseTime;
		}
		
		
		public bool isLong()
		{
			// Reads Type, so an order whose Type was never set (0, Any) is neither long nor short
			// even when OrderType is filled in; isLongMQL4 reads OrderType instead.
			return OrderTypes.isLongOrder( this.Type );
		}
		public bool isShort()
		{
			return OrderTypes.isShortOrder( this.Type );
		}

		public bool isLongMQL4()
		{
			return OrderTypes.isLongOrderMQL4( this.OrderType );
		}
		public bool isShortMQL4()
		{
			return OrderTypes.isShortOrderMQL4( this.OrderType );
		}
		
		public string toString()
		{
			// Builds one line of the form magic - ticket - originalOpen/open : OrderType :
			// openPrice - close : Comment : closePrice, PL: ..., Symbol: ..., Size: ....
			// SQTime.toDateMinuteString formats the times.
			StringBuilder sb = new StringBuilder();
			
			sb.Append( MagicNumber );
			sb.Append(" - ");
			sb.Append( Ticket );
			sb.Append(" - ");
			sb.Append( SQTime.toDateMinuteString( OriginalOpenTime ) );
			sb.Append("/");
			sb.Append( SQTime.toDateMinuteString( OpenTime ) );
			sb.Append(" : ");

			sb.Append( OrderType );
			sb.Append(" : ");
			sb.Append( OpenPrice );
			sb.Append(" - ");
			sb.Append( SQTime.toDateMinuteString( CloseTime ) );
			sb.Append(" : ");
			sb.Append( Comment );
			sb.Append(" : ");
			sb.Append( ClosePrice );

			sb.Append(", PL: ");
			sb.Append( PL );

			sb.Append(", Symbol: ");
			sb.Append( Symbol );

			sb.Append(", Size: ");
			sb.Append( Size );

			return sb.ToString();
		}
		
		
		/// <summary>
		/// isCanceledOrder depends on this. An EndTest close counts as cancelled only while this
		/// returns false, as it does for a pending OP_BUYLIMIT.
		/// </summary>
		public bool isFilledOrder()
		{
			//OP_BUY 0 buy order 
 			//OP_SELL 1 sell order 
 			//OP_BALANCE 6 CBalanceOperation 
 			//OP_CREDIT 7 credit operation 
			return OrderType==OrderTypes.OP_BUY || OrderType==OrderTypes.OP_SELL || OrderType==OrderTypes.OP_BALANCE || OrderType==OrderTypes.OP_CREDIT;
		}
		
		/// <summary>
		/// Copies every field except Profit, Expiration, Type and the worst-day equity,
		/// which keep their current values.
		/// </summary>
		public void setFromOrder( Order o )
		{	
			Symbol         	 = o.Symbol;
			SetupName      		 = o.SetupName;
			StrategyName   		 = o.StrategyName;
			Comment        		 = o.Comment;
			Ticket         		 = o.Ticket;
			MOrder					 = o.MOrder;
			OrderType      		 = o.OrderType;
			CloseType      		 = o.CloseType;
			SampleType      		 = o.SampleType;
			OriginalOpenTime		 = o.OriginalOpenTime;
			OriginalType			 = o.OriginalType;
			Size           		 = o.Size;
			OriginalPrice	 		 = o.OriginalPrice;
			OpenTime       		 = o.OpenTime;
			OpenPrice      		 = o.OpenPrice;
			CloseTime      		 = o.CloseTime;
			ClosePrice     		 = o.ClosePrice;
			StopLoss       		 = o.StopLoss;
			TakeProfit     		 = o.TakeProfit;
			BarsInTrade 			 = o.BarsInTrade;
			// PL is copied as it stands, so a source still holding PL_NOT_DEFINED passes the
			// sentinel on.
			PL 						 = o.PL;
			PctPL  					 = o.PctPL;
			PctPL_TWR  				 = o.PctPL_TWR;
			PipsPL 					 = o.PipsPL;
			DD     					 = o.DD;
			PctDD  					 = o.PctDD;
			PipsDD 					 = o.PipsDD;
			CommSwap  				 = o.CommSwap;
			Commision 				 = o.Commision;
			CommSwapApplied 		 = o.CommSwapApplied;
			MAE 		  				 = o.MAE;
			PctMAE		  			 = o.PctMAE;
			PipsMAE 		  			 = o.PipsMAE;
			MFE 		  			 = o.MFE;
			PctMFE		  			 = o.PctMFE;
			PipsMFE 		  			 = o.PipsMFE;
			AccountBalance			 = o.AccountBalance;
			PctAccountBalance		 = o.PctAccountBalance;
			PipsAccountBalance	 = o.PipsAccountBalance;
			MonteCarloPctPL		 = o.MonteCarloPctPL;
			Extra1		 			 = o.Extra1;

			MagicNumber          = o.MagicNumber;
			Duration             = o.Duration;
			IsInPortfolio        = o.IsInPortfolio;

			SymbolpointValue     = o.SymbolpointValue;
			Symboldigits         = o.Symboldigits;
			SymboltickSize       = o.SymboltickSize;

			MTimeSpan 				 = o.MTimeSpan;
			MBalance 				 = o.MBalance;

			MCloseType 				= o.MCloseType;

		}

		public int getDirection()
		{
			// Returns 1 for the three buy codes and -1 for every other value, including OP_BALANCE
			// and OP_CREDIT. For example, OP_BUYSTOP (4) gives 1 and OP_SELLSTOP (5) gives -1.
			if( OrderType == OrderTypes.OP_BUYSTOP || OrderType == OrderTypes.OP_BUYLIMIT || OrderType == OrderTypes.OP_BUY ) return 1;
			return -1; 
		}
	}
}
