using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace StrategyCenter.SQLServer.Migrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
    }
}
