using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Instruments.CreateMarketHours;

/// <summary>
/// Handler for creating market hours. Validates the command, checks for uniqueness,
/// creates a MarketHoursEntity, and returns it wrapped in Result<T>.
/// </summary>
internal sealed class CreateMarketHoursCommandHandler(IUnitOfWork _unitOfWork)
    : ICommandHandler<CreateMarketHoursCommand, Result<MarketHoursEntity>>
{
    [AllowAnonymous]
    public async Task<Result<MarketHoursEntity>> Handle(
        CreateMarketHoursCommand command,
        CancellationToken cancellationToken)
    {
        // 1 Validate command input.
        var errorOrMarketHoursName = MarketHoursName.From(command.Name);
        if (errorOrMarketHoursName.HasError)
        {
            return errorOrMarketHoursName.Errors.First().ToResult<MarketHoursEntity>();
        }

        // 2 Check uniqueness: ensure no MarketHours with same name exists.
        var exists = await _unitOfWork.MarketHoursRepository
            .AnyAsync(mh => mh.Id == errorOrMarketHoursName.Value, cancellationToken);

        if (exists)
        {
            return DomainErrors.Instrument
                .MarketHoursAlreadyExists(errorOrMarketHoursName.Value)
                .ToResult<MarketHoursEntity>();
        }

        // 3 Validate Timezone VO.
        var errorOrTimezone = Domain.Entities.Instruments.Timezone.From(command.Timezone);
        if (errorOrTimezone.HasError)
        {
            return errorOrTimezone.Errors.First().ToResult<MarketHoursEntity>();
        }

        // 4 Create the MarketHoursEntity.
        var entity = MarketHoursEntity.Create(
            errorOrMarketHoursName.Value,
            errorOrTimezone.Value,
            command.TradingSessions);

        // 5 Add to repository.
        _unitOfWork.MarketHoursRepository.Add(entity);

        // 6 Persist.
        await _unitOfWork.CommitAsync(cancellationToken);

        // 7 Return success.
        return entity.ToResult();
    }
}
