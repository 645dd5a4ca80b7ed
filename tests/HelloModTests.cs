// One test a job of HelloMod, typed on the stand-in game's console.
using SeedsAndCircuits.Mods;
using Xunit;

public class HelloModTests
{
    // Each test plays in a folder of its own, where its worlds are saved.
    public HelloModTests() => Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);

    private static string Play(params string[] lines)
    {
        var output = new StringWriter();
        Console.SetIn(new StringReader(string.Join("\n", lines)));
        Console.SetOut(output);
        // The entry point is static, so it takes null as target, and its one argument is the path
        // array, with HelloMod.dll taken from the test's output folder.
        typeof(Mod).Assembly.EntryPoint.Invoke(null, [new[] { AppContext.BaseDirectory + "HelloMod.dll" }]);
        return output.ToString();
    }

    [Fact]
    public void Loading()
    {
        string output = Play("host w", "join");
        // w.json does not exist in the fresh folder, so the host starts from empty world values.
        Assert.StartsWith($"[client 0] Loaded from {AppContext.BaseDirectory.TrimEnd('/')}. 3 items known so far.", output);
        Assert.Contains("[client 0] World loaded with 3 items. Host: True.", output);
        Assert.Contains("[client 1] World loaded with 3 items. Host: False.", output);
        // Unloading runs OnWorldUnloaded for each peer in the world, then OnUnload for client 0
        // and then client 1, in join order.
        Assert.EndsWith("World closed.\n[client 0] Turned off.\n[client 1] Turned off.\n", output);
    }

    [Fact]
    public void Hello() => Assert.Contains("Hello from a mod!", Play("hello"));

    [Fact]
    public void Stats() => Assert.Matches("Only the host keeps the stats.\n(.*\n)*Only the host keeps the stats.\nTrees felled: 2, items crafted: 5, deaths: 1",
        Play("hello.stats", "host w", "fell oak", "craft bench plank 5", "die fall", "join", "as 1", "fell oak", "hello.stats", "as 0", "hello.stats"));

    [Fact]
    public void WorldData()
    {
        // save writes w.json into this test's folder. The next Play reads it back for w, while v
        // has no file and starts at zero.
        Play("host w", "fell oak", "save");
        Assert.Contains("Trees felled: 1,", Play("host w", "hello.stats"));
        Assert.Contains("Trees felled: 0,", Play("host v", "hello.stats"));
    }

    [Fact]
    public void Ping()
    {
        // The first ping comes before any world exists. Client 2's later ping reaches the host,
        // and the pong reaches all three peers.
        string output = Play("hello.ping", "host w", "join", "join", "as 2", "hello.ping");
        Assert.Contains("\nNot in a game.\n", output);
        foreach (char client in "012")
            Assert.Contains($"[client {client}] Pong from the host to everyone (client 2 pinged).", output);
    }

    [Fact]
    public void JoiningAndLeaving()
    {
        string output = Play("host w", "join", "leave 1");
        Assert.Contains("[client 1] The host says: Welcome, client 1!", output);
        Assert.DoesNotContain("[client 0] The host says", output);
        Assert.Contains("[client 0] Client 1 left.", output);
    }

    [Fact]
    public void Beacon() => Assert.Matches(@"(\[client .\] Spawned beacon: Cylinder at \(0, 11, 0\), .*, no collider.\n){2}Beacon placed.\nOnly the host",
        Play("host w", "join", "tp 0 10 0", "hello.beacon", "as 1", "hello.beacon"));
}
