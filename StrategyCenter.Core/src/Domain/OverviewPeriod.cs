/*
 * Enumeration of ten named periods numbered 1 to 10, each name matching its field name.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class OverviewPeriod : Enumeration<OverviewPeriod>
{
    public static readonly OverviewPeriod OneMonth = new("OneMonth", 1);
    public static readonly OverviewPeriod ThreeMonths = new("ThreeMonths", 2);
    public static readonly OverviewPeriod SixMonths = new("SixMonths", 3);
    public static readonly OverviewPeriod OneYear = new("OneYear", 4);
    public static readonly OverviewPeriod TwoYears = new("TwoYears", 5);
    public static readonly OverviewPeriod ThreeYears = new("ThreeYears", 6);
    public static readonly OverviewPeriod YearToDate = new("YearToDate", 7);
    /// <summary>
    /// Simulated and Online are numbered after All, so a higher value does not mean a longer span
    /// of time.
    /// </summary>
    public static readonly OverviewPeriod All = new("All", 8);
    public static readonly OverviewPeriod Simulated = new("Simulated", 9);
    public static readonly OverviewPeriod Online = new("Online", 10);

    /// <summary>
    /// The private constructor keeps the set fixed to these static instances.
    /// </summary>
    private OverviewPeriod(string name, int value) : base(name, value) { }
}
