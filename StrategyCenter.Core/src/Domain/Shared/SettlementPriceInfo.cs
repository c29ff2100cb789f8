/*
 * Carries one settlement price entry, and the JsonPropertyName attributes map JSON keys such as
 * contract and settlement_price onto these properties.
 */
using System.Text.Json.Serialization;


namespace StrategyCenter.Core.Domain.Shared;

public sealed record SettlementPriceInfo
{
	[JsonPropertyName("date")]
	public DateTime SettlementDate { get; set; }
	
	[JsonPropertyName("contract_month")]
	public string ContractMonth { get; set; } = null!;
	
	[JsonPropertyName("contract")]
	public string SymbolRoot { get; set; } = null!;
	
	[JsonPropertyName("settlement_price")]
	public decimal SettlementPrice { get; set; }
}
