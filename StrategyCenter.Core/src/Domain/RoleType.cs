/*
 * Enumeration of five user roles numbered 1 to 5.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class RoleType : Enumeration<RoleType>
{
    public static readonly RoleType Admin = new("Admin", 1);
    public static readonly RoleType Strategist = new("Strategist", 2);
    public static readonly RoleType Salesperson = new("Salesperson", 3);
    public static readonly RoleType ReadOnlyAdmin = new("ReadOnlyAdmin", 4);
    public static readonly RoleType StrategyViewer = new("StrategyViewer", 5);

    /// <summary>
    /// Because the constructor is private, these five static instances are the only RoleType
    /// values.
    /// </summary>
    private RoleType(string name, int value) : base(name, value) { }
}
