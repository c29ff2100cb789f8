/*
 * Shared string constants: the call and put option-right labels and a notification provider name.
 */
namespace StrategyCenter.Core
{
    public static class Constants
    {
        public const string OPTIONS_SYMBOL_CALL = "call";
        public const string OPTIONS_SYMBOL_PUT = "put";
        public const string NOTIFY_PROVIDER_LINE = "Line";
    }
}
