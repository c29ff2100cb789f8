/*
 * Checks the program's start through the shared fixture. Seeded instruments are listed. Requests
 * without a valid or configured bearer token get 401, while login still answers without one.
 * Unknown request names get 404. A job cadence set through configuration produces hub calls.
 */
using System.Net;

namespace StrategyCenter.Tests;

/// <summary>The start: seeding, the HTTP surface and its token check.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class StartTests(ProgramFixture program)
{
    [Fact]
    public async Task Login_gives_a_token_that_lists_the_seeded_instruments()
    {
        var instruments = await program.Ok("ListInstrumentsQuery", new { });
        // The listed ids must include these six, and there must be at least 47 instruments in all.
        Assert.Superset(new HashSet<string> { "TX", "MTX", "NK225M", "FDAX", "ZN", "Any" }, instruments.AsArray().Select(i => i!["id"]!.GetValue<string>()).ToHashSet());
        Assert.True(instruments.AsArray().Count >= 47);

        // Login is sent with the empty bearer that gets 401 for a query below, and it still
        // replies with the wrong-password message.
        Assert.Equal("密碼錯誤", await program.Error("LoginUserCommand", new { account = "test001", password = "wrong" }, bearer: ""));
    }

    [Fact]
    public async Task Requests_need_a_valid_or_configured_token_and_a_known_name()
    {
        Assert.Equal(HttpStatusCode.Unauthorized, (await program.Send("ListInstrumentsQuery", new { }, bearer: "")).Status);
        Assert.Equal(HttpStatusCode.Unauthorized, (await program.Send("ListInstrumentsQuery", new { }, bearer: "forged")).Status);
        Assert.Equal(HttpStatusCode.OK, (await program.Send("ListInstrumentsQuery", new { }, bearer: "local-admin-token")).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await program.Send("NoSuchQuery", new { })).Status);
    }

    [Fact]
    public async Task The_scheduler_runs_the_heartbeat_on_its_configured_cadence_and_each_run_calls_the_hub()
    {
        // Clears the stub's earlier recordings so that only heartbeats from this run are counted.
        await program.Stub.DeleteAsync("/recorded");
        await program.With(new Dictionary<string, string?> { ["Jobs:SignalrHeartbeatJob"] = "1" }, async _ =>
            await ProgramFixture.Eventually(async () => (await program.Recorded())["hubCalls"]!.AsArray().Count(c => c!["method"]!.GetValue<string>() == "Heartbeat") >= 2));
    }
}
