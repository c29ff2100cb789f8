/*
 * Lists the four organisations the system knows, with values 1 to 4; UserPassword compares the
 * configured organisation name against one of them to choose its password rules.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class Organization : Enumeration<Organization>
{
    private Organization(string name, int value) : base(name, value)
    {
    }

    public static readonly Organization SeldeVia = new(nameof(SeldeVia), 1);
    public static readonly Organization Syralor = new(nameof(Syralor), 2);
    public static readonly Organization Evtavik = new(nameof(Evtavik), 3);
    public static readonly Organization Velrorex = new(nameof(Velrorex), 4);
}
