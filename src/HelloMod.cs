using SeedsAndCircuits;
using SeedsAndCircuits.DebugConsole;
using SeedsAndCircuits.Inventory;
using SeedsAndCircuits.Mods;
using UnityEngine;

namespace HelloMod
{
    /// <summary>
    /// An example mod in one file:
    ///   - commands (console attributes): hello, hello.ping, hello.beacon, hello.stats
    ///   - messages between host and clients (OnMessage + SendToClient/SendToServer)
    ///   - a network prefab (RegisterNetworkPrefab + SpawnNetworkPrefab) the host
    ///     spawns for everyone -> a glowing beacon at your feet
    ///   - game events (tree felled, item crafted, death) + world data (saved per
    ///     world): tree/craft/death counts, kept on the host
    /// </summary>
    public sealed class HelloMod : Mod
    {
        // Read by the static console commands below.
        private static HelloMod s_Instance;

        public override void OnLoad()
        {
            s_Instance = this;
            Log($"Loaded from {Folder}. {ItemCatalog.All.Count} items known so far.");

            OnMessage("greet", msg => Log($"The host says: {msg.Text}"));
            OnMessage("ping", msg =>
            {
                // The host got a ping from msg.Sender: answer it.
                // SendToClients reaches every client; SendToClient(id, ...)
                // reaches just one.
                SendToClients("pong", $"Pong from the host to everyone (client {msg.Sender} pinged).");
            });
            OnMessage("pong", msg => Log(msg.Text));

            // A network prefab: the host registers it and spawns it for everyone.
            // Here "the prefab" is a yellow cylinder -> the beacon (hello.beacon).
            GameObject beacon = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            beacon.transform.localScale = new Vector3(0.3f, 2f, 0.3f);
            beacon.GetComponent<Renderer>().material.color = new Color(1f, 0.8f, 0.2f);
            // Without a collider the beacon blocks no one walking through it.
            Object.Destroy(beacon.GetComponent<Collider>());
            RegisterNetworkPrefab("beacon", beacon);

            // Counting what players do (GameEvents: tree felled, item crafted,
            // death). OnWorldLoaded/OnSavingWorld below turn the totals into
            // world data.
            GameEvents.TreeFelled += OnTreeFelled;
            GameEvents.ItemCrafted += OnItemCrafted;
            GameEvents.PlayerDied += OnPlayerDied;
        }

        private void OnTreeFelled(string kind, Vector3 position) => _stats.treesFelled++;

        /// <summary>
        /// A stack counts as its full count, so crafting 5 planks adds 5, not 1.
        /// </summary>
        private void OnItemCrafted(GameObject player, string station, string itemId, int count) =>
            _stats.itemsCrafted += count;

        private void OnPlayerDied(GameObject player, string cause) => _stats.deaths++;

        /// <summary>Persist the totals with the world when it is saved.</summary>
        public override void OnSavingWorld()
            => WorldData.Set("stats", _stats);

        public override void OnWorldLoaded()
        {
            // Only the host reloads the totals, falling back to zeros when the world has none
            // saved yet. Clients keep their own fresh counts, which hello.stats never shows.
            if (IsServer) _stats = WorldData.Get("stats", new Stats());
            Log($"World loaded with {ItemCatalog.All.Count} items. Host: {IsServer}.");
        }

        public override void OnWorldUnloaded() => Log("World closed.");

        public override void OnUnload()
        {
            // Detaching the handlers stops the events from updating the counts of an unloaded mod
            // and from keeping this instance alive through the event.
            GameEvents.TreeFelled -= OnTreeFelled;
            GameEvents.ItemCrafted -= OnItemCrafted;
            GameEvents.PlayerDied -= OnPlayerDied;
            Log("Turned off.");
            // Cleared so the static commands answer with their fallback message instead of using
            // an unloaded mod.
            s_Instance = null;
        }

        // Greets every joining client other than the local one.
        public override void OnPlayerJoined(ulong clientId)
        {
            // The host is also a client, so this skips greeting itself.
            if (clientId != LocalClientId)
                SendToClient(clientId, "greet", $"Welcome, client {clientId}!");
        }

        public override void OnPlayerLeft(ulong clientId)
            => Log($"Client {clientId} left.");

        [ConsoleCommand("hello", "Says hello from the Hello Mod example.", Local = true)]
        private static string Hello() => "Hello from a mod!";

        [ConsoleCommand("hello.stats", "This world's counts (saved with it): trees felled, items crafted, deaths.")]
        private static string StatsCommand()
        {
            // s_Instance is null before OnLoad and after OnUnload.
            if (s_Instance == null || !s_Instance.IsServer)
                return "Only the host keeps the stats.";
            Stats s = s_Instance._stats;
            return $"Trees felled: {s.treesFelled}, items crafted: {s.itemsCrafted}, deaths: {s.deaths}";
        }

        [ConsoleCommand("hello.ping", "Pings the host; it answers every player.", Local = true)]
        private static string Ping()
        {
            if (s_Instance == null || !s_Instance.IsClient)
                return "Not in a game.";
            s_Instance.SendToServer("ping", "ping");
            return "Ping sent.";
        }

        [ConsoleCommand("hello.beacon", "Puts a beacon at your feet for everyone (host).")]
        private static string Beacon()
        {
            if (s_Instance == null || !s_Instance.IsServer)
                return "Only the host can spawn beacons.";
            Transform player = DebugConsole.FindPlayer();
            if (player == null) return "No player.";
            // One unit up from the player: a player at (0, 10, 0) gets a beacon centred at
            // (0, 11, 0).
            s_Instance.SpawnNetworkPrefab(
                "beacon", player.position + Vector3.up, Quaternion.identity);
            return "Beacon placed.";
        }

        // The example's world data, saved with the world.
        [System.Serializable]
        private sealed class Stats
        {
            public int treesFelled;
            public int itemsCrafted;
            public int deaths;
        }

        /// <summary>
        /// Starts at zero so the counters can be incremented before any world has loaded.
        /// </summary>
        private Stats _stats = new Stats();
    }
}
