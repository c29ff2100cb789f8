/*
 * Wraps a non-blank trading symbol and derives facts from its text: its product root, whether it
 * is a Taiwan product, and whether it is a continuous -1 contract, which can be rewritten to a
 * concrete contract month.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using System.Text.RegularExpressions;


namespace StrategyCenter.Core.Domain.Shared;

public sealed class Symbol : SingleValueObject<string>, IComparable
{
	public const int MaxLength = 30;

	/// <summary>
	/// Stock, stock-futures and options symbols match here through the category roots that Root
	/// returns for them.
	/// </summary>
	private static readonly HashSet<SymbolRoot> _taiwanSymbolRoots =
	[
		SymbolRoot.Stock,
		SymbolRoot.StockFutures,
		SymbolRoot.Options,
		SymbolRoot.From("TX").Value,
		SymbolRoot.From("MTX").Value,
		SymbolRoot.From("TMX").Value,
		SymbolRoot.From("TE").Value,
		SymbolRoot.From("TF").Value,
	];

	/// <summary>
	/// Matches one to five characters followed by -1, such as TX-1 or MTX-1.
	/// </summary>
	private static readonly Regex _continuousContractRgx = new(pattern: @"^.{1,5}-1$", options: RegexOptions.None, TimeSpan.FromMilliseconds(100));

	private Symbol(string value) : base(value) { }

	public SymbolRoot Root
	{
		get
		{
			// Futures keep the text before the first hyphen, so MTX-1 yields MTX, and unrecognized
			// types fall back to Any.
			ProductType productType = ProductType.FromSymbol(this);
			if (productType == ProductType.Futures)
			{
				return SymbolRoot.From(
					value: Value.Split("-")[0]
				)
					.Value;
			}
			else if (productType == ProductType.Stock)
			{
				return SymbolRoot.Stock;
			}
			else if (productType == ProductType.StockFutures)
			{
				return SymbolRoot.StockFutures;
			}
			else if (productType == ProductType.Options || productType == ProductType.CombinationOptions)
			{
				return SymbolRoot.Options;
			}
			return SymbolRoot.Any;
		}
	}

	public bool IsTaiwanProduct => _taiwanSymbolRoots.Contains(Root);

	public bool IsContinuousContract => _continuousContractRgx.IsMatch(Value);

	public ErrorOr<Symbol> ConvertContinuousToCurrentContract(InstrumentEntity instrument)
	{

		// Returns the symbol unchanged for Velrorex, for symbols that are not continuous, and for
		// Evtavik unless the root is TX, because && binds before ||.
		if (
			ConfigurationHelper.OrganizationEquals(Organization.Velrorex.Name) || !IsContinuousContract
			|| ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name) && Root != SymbolRoot.From("TX").Value
		)
		{
			return this.ToErrorOr<Symbol>();
		}

		if (instrument.CurrentContractMonth is null)
		{
			return DomainErrors.Instrument.CurrentContractMonthNotExists(instrument.Id).ToErrorOr<Symbol>();
		}

		// 將連續月替換成當月契約月
		return WithContractMonth(instrument.CurrentContractMonth).ToErrorOr<Symbol>();
	}

	public Symbol WithContractMonth(ContractMonth contractMonth)
	{
		if (IsContinuousContract)
		{
			// The month value needs at least six characters, and a value such as 202406 turns TX-1
			// into TX-2406.
			return new Symbol($"{Value.Split("-")[0]}-" + contractMonth.Value.Substring(2, 4));
		}
		return this;
	}


	public static ErrorOr<Symbol> From(string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			return DomainErrors.Common.SymbolCantBeEmpty().ToErrorOr<Symbol>();
		}

		return new Symbol(value).ToErrorOr<Symbol>();
	}

	public int CompareTo(object obj)
	{
		if (obj == null) return 1; // 如果 obj 為 null，則當前實例被視為較大
		// Null sorts before any symbol, and the ordinal comparison puts MTX-1 before TX-1 because
		// M precedes T.
		if (!(obj is Symbol symbol)) throw new ArgumentException("Object must be of type Symbol");

		// 使用字典序比較字符串
		return string.Compare(Value, symbol.Value, StringComparison.Ordinal);
	}
}
