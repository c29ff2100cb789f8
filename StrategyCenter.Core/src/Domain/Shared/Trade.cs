/*
 * Describes one trade from open to close: its symbol, times, average prices and quantities on each
 * side, trading cost, profit in money and points, and whether it was simulated.
 */
using System.ComponentModel.DataAnnotations;


namespace StrategyCenter.Core.Domain.Shared;

public sealed record Trade
{
	[Required]
	public string Symbol { get; set; } = null!;

	[Required]
	public DateTime OpenPositionDatetime { get; set; }

	[Required]
	public DateTime ClosePositionDatetime { get; set; }

	[Required]
	public decimal OpenPositionAveragePrice { get; set; }

	[Required]
	public decimal OpenPositionQty { get; set; }

	[Required]
	public decimal ClosePositionAveragePrice { get; set; }

	[Required]
	public decimal ClosePositionQty { get; set; }

	[Required]
	public decimal TradingCost { get; set; }

	[Required]
	public decimal Pnl { get; set; }

	[Required]
	public decimal PnlPoints { get; set; }

	/// <summary>
	/// This is the only nullable amount and the only member not marked [Required].
	/// </summary>
	public decimal? CumulativePnl { get; set; }


	[Required]
	public bool Simulated { get; set; }

}
