/*
 * Applies a partial update to one strategy. It checks the account, loads the strategy through a
 * permission check, validates and applies the supplied fields, and commits them. If a tag list was
 * given, it then replaces the strategy's tags. Fields left null or blank keep their stored values.
 * Invalid input or missing records come back as a failed Result rather than an exception.
 */
using SeldeVia.SharedKernel.Monads;

using MediatR;

using Microsoft.AspNetCore.Authorization;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.Update;

public sealed class UpdateStrategyCommandHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService)
  : ICommandHandler<UpdateStrategyCommand, Result<StrategyEntity>>
{
	private IUnitOfWork _unitOfWork = _unitOfWork;
	private IStrategyService _strategyService = _strategyService;

	[AllowAnonymous]
	public async Task<Result<StrategyEntity>> Handle(UpdateStrategyCommand command, CancellationToken cancellationToken)
	{
		// A malformed account stops the update before any lookup; only the first error is
		// returned.
		ErrorOr<UserAccount> userAccount = UserAccount.From(command.Account);
		if (userAccount.HasError)
			return userAccount.Errors.First().ToResult<StrategyEntity>();

		StrategyId strategyId = StrategyId.From(command.StrategyId);

		// An empty result from the permission check is reported as a not-found error, with no
		// separate denied case.
		Maybe<StrategyEntity> strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, userAccount.Value, command.HasWritePermission, cancellationToken);
		if (strategyMaybe.IsNull)
			return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyEntity>();

		StrategyEntity strategy = strategyMaybe.Value;
		// The strategy was read untracked; attaching it keeps the loaded values as the originals the audit compares.
		_unitOfWork.StrategyRepository.Attach(strategy);

		// Update SymbolRoot
		if (!string.IsNullOrWhiteSpace(command.SymbolRoot))
		{
			// A supplied symbol root must both parse and match an existing instrument, or the
			// whole update fails before anything is saved.
			ErrorOr<SymbolRoot> symbolRoot = SymbolRoot.From(command.SymbolRoot);
			if (symbolRoot.HasError)
				return symbolRoot.Errors.First().ToResult<StrategyEntity>();

			Maybe<InstrumentEntity> instrumentMaybe = await _unitOfWork.InstrumentRepository.GetByIdAsync(symbolRoot.Value, cancellationToken);
			if (instrumentMaybe.IsNull)
				return DomainErrors.Instrument.NotFoundInstrument(symbolRoot.Value).ToResult<StrategyEntity>();

			strategy.SetSymbolRoot(symbolRoot.Value);
		}

		// Update Currency
		if (!string.IsNullOrWhiteSpace(command.Currency))
		{
			// Unlike the symbol root, an unrecognised currency name is ignored and the current
			// currency is kept.
			Maybe<Currency> currency = Currency.FromName(command.Currency, true);
			if (currency.HasValue)
				strategy.SetCurrency(currency.Value);
		}

		// Update BarType
		if (!string.IsNullOrWhiteSpace(command.BarType))
		{
			// An unrecognised bar type name is likewise ignored rather than returned as an error.
			Maybe<BarType> barType = BarType.FromName(command.BarType, true);
			if (barType.HasValue)
				strategy.SetBarType(barType.Value);
		}

		// Update other fields
		strategy
			.SetName(command.Name ?? strategy.Name)
			.SetDisplayName(command.DisplayName ?? strategy.DisplayName)
			.SetTradingSymbolRoots(command.TradingSymbolRoots ?? strategy.TradingSymbolRoots.ToList())
			.SetDescription(command.Description ?? strategy.Description)
			.SetBarInterval(command.BarInterval ?? strategy.BarInterval)
			.SetInitialCapital(command.InitialCapital ?? strategy.InitialCapital)
			.SetMaxPosition(command.MaxPosition ?? strategy.MaxPosition)
			.SetMaxOrderMultiplier(command.MaxOrderMultiplier ?? strategy.MaxOrderMultiplier)
			.SetEnableTrading(command.EnableTrading ?? strategy.EnableTrading)
			.SetEnableSubscription(command.EnableSubscription ?? strategy.EnableSubscription)
			.SetEnableContractRoll(command.EnableContractRoll ?? strategy.EnableContractRoll)
			.SetEnableUpload(command.EnableUpload ?? strategy.EnableUpload)
			.SetUpdatedDatetime();

		// Save StrategyEntity only (without Tags)
		_unitOfWork.StrategyRepository.Update(strategy);
		// Scalar fields are committed here, before any tag work, so the tag steps below run
		// against an already saved strategy.
		await _unitOfWork.CommitAsync(cancellationToken);
		// Detaching means the later commits in this method no longer track the strategy entity.
		_unitOfWork.StrategyRepository.Detach(strategy);

		// Update Tags separately (only if Tags is part of the update)
		if (command.Tags != null)
		{
			// Delete existing tags
			await _unitOfWork.StrategyTagRepository.BulkRemoveAsync(t => t.StrategyId == strategyId);
			// Old tags are removed and committed first; a null Tags leaves tags untouched, while
			// an empty list clears them all.
			await _unitOfWork.CommitAsync(cancellationToken);

			// Create new tags
			List<TagName> tagNames = [.. command.Tags
				.Where(t => t.Length < TagName.MaxLength)
				.Select(t => TagName.From(t).Value)];

			// Tags whose length is TagName.MaxLength or more were filtered out above, so they are
			// dropped without an error.
			List<StrategyTagEntity> newTags = [.. tagNames
				.Select(tag => StrategyTagEntity.Create(strategyId, tag))];

			_unitOfWork.StrategyTagRepository.AddRange(newTags);
			// The new tag rows are saved in a third commit, separate from the field update.
			await _unitOfWork.CommitAsync(cancellationToken);

			// Set the newly created tags to the strategy entity
			strategy.SetTags(newTags);
		}

		// The returned strategy carries the new tags only when Tags was supplied; otherwise its
		// tags are as loaded.
		return strategy.ToResult();
	}
}
