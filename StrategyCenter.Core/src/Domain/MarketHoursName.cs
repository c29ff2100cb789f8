/*
 * Validates a market-hours group name: null or empty input and anything over 64 characters come
 * back as Invalid errors, and any other string is wrapped as a success.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Error = SeldeVia.SharedKernel.Error;

namespace StrategyCenter.Core.Domain {
    public sealed class MarketHoursName : SingleValueObject<string> {
        /// <summary>
        /// Compared against string.Length, so the limit counts UTF-16 chars.
        /// </summary>
        public const int MaxLength = 64;

        private MarketHoursName(string value) : base(value) {
        }

        public static ErrorOr<MarketHoursName> From(string value) {
            if (string.IsNullOrEmpty(value)) {
                return Error.Invalid("交易時間群組名稱不可為空").ToErrorOr<MarketHoursName>();
            }

            else if (value.Length > MaxLength) {
                return Error.Invalid($"交易時間群組名稱長度不可大於{MaxLength}").ToErrorOr<MarketHoursName>();
            }

            else {
                return new MarketHoursName(value).ToErrorOr();
            }
        }
    }
}
