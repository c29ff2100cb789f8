/*
 * Updates the timezone and trading sessions of an existing market hours record found by its
 * validated name, then commits through the unit of work and returns the entity.
 */
using System.Threading;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.Instruments;

namespace StrategyCenter.Core.UseCases.Instruments.UpdateMarketHours;

internal sealed class UpdateMarketHoursCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<UpdateMarketHoursCommand, Result<MarketHoursEntity>>
{
    [AllowAnonymous]
    public async Task<Result<MarketHoursEntity>> Handle(UpdateMarketHoursCommand command,
        CancellationToken cancellationToken)
    {
        // The name doubles as the repository key, so an invalid name fails before the lookup and
        // returns only its first error.
        var marketHoursName = MarketHoursName.From(command.Name);
        if (marketHoursName.HasError)
        {
            return marketHoursName.Errors.First().ToResult<MarketHoursEntity>();
        }

        var marketHoursMaybe = await _unitOfWork.MarketHoursRepository.GetByIdAsync(marketHoursName.Value, cancellationToken);
        if (marketHoursMaybe.IsNull)
        {
            return DomainErrors.Instrument.NotFoundMarketHours(marketHoursName.Value).ToResult<MarketHoursEntity>();
        }

        var marketHours = marketHoursMaybe.Value;

        // Update Timezone if provided
        if (!string.IsNullOrWhiteSpace(command.Timezone))
        {
            // A blank or whitespace timezone leaves the current one unchanged; only a non-blank
            // value is validated and set.
            var errorOrTimezone = Timezone.From(command.Timezone);
            if (errorOrTimezone.HasError)
            {
                return errorOrTimezone.Errors.First().ToResult<MarketHoursEntity>();
            }
            marketHours.SetTimezone(errorOrTimezone.Value);
        }

        // Update TradingSessions if provided
        if (command.TradingSessions != null)
        {
            // Only null skips this step; an empty list is still passed to SetTradingSessions.
            marketHours.SetTradingSessions(command.TradingSessions);
        }

        // This is reached only when every check passed, so a failed timezone leaves nothing
        // committed by this call.
        _unitOfWork.MarketHoursRepository.Update(marketHours);
        await _unitOfWork.CommitAsync(cancellationToken);

        return marketHours.ToResult();
    }
}
