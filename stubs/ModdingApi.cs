// Stand-in for the game's modding API, which can't be had here: what src/HelloMod.cs calls.
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace SeedsAndCircuits
{
    // Fields, so that the game can raise them.
    public static class GameEvents
    {
        public static Action<string, Vector3> TreeFelled;
        public static Action<GameObject, string, string, int> ItemCrafted;
        public static Action<GameObject, string> PlayerDied;
    }

    // The hosted world's values, as JSON of their public fields.
    public static class WorldData
    {
        private static readonly JsonSerializerOptions s_Options = new() { IncludeFields = true };
        internal static JsonObject s_Values = [];

        public static void Set<T>(string key, T value) => s_Values[key] = JsonSerializer.SerializeToNode(value, s_Options);

        public static T Get<T>(string key, T fallback) => s_Values[key] is JsonNode value ? value.Deserialize<T>(s_Options) : fallback;
    }
}

namespace SeedsAndCircuits.Inventory
{
    public static class ItemCatalog
    {
        public static IReadOnlyList<string> All { get; } = ["log", "plank", "axe"];
    }
}

namespace SeedsAndCircuits.DebugConsole
{
    public sealed class ConsoleCommandAttribute(string name, string description) : Attribute
    {
        public string Name { get; } = name;
        public string Description { get; } = description;
        public bool Local { get; set; }
    }

    public static class DebugConsole
    {
        // The player of the peer whose console runs the command.
        internal static Transform s_Player;

        public static Transform FindPlayer() => s_Player;
    }
}

namespace SeedsAndCircuits.Mods
{
    public sealed record ModMessage(ulong Sender, string Text);

    public abstract class Mod
    {
        // The world's peers, host first.
        internal static readonly List<Mod> s_World = [];

        private readonly Dictionary<string, Action<ModMessage>> _handlers = [];
        private readonly Dictionary<string, GameObject> _prefabs = [];

        public string Folder { get; internal set; }
        public ulong LocalClientId { get; internal set; }
        public bool IsClient => s_World.Contains(this);
        public bool IsServer => IsClient && s_World[0] == this;
        internal GameObject Player { get; set; }

        public virtual void OnLoad() { }
        public virtual void OnWorldLoaded() { }
        public virtual void OnSavingWorld() { }
        public virtual void OnWorldUnloaded() { }
        public virtual void OnUnload() { }
        public virtual void OnPlayerJoined(ulong clientId) { }
        public virtual void OnPlayerLeft(ulong clientId) { }

        public void Log(string text) => Console.WriteLine($"[client {LocalClientId}] {text}");

        public void OnMessage(string name, Action<ModMessage> handler) => _handlers[name] = handler;

        public void SendToServer(string name, string text) => Send(s_World.Take(1), name, text);

        public void SendToClients(string name, string text) => Send(s_World, name, text);

        public void SendToClient(ulong clientId, string name, string text) =>
            Send(s_World.Where(peer => peer.LocalClientId == clientId), name, text);

        private void Send(IEnumerable<Mod> peers, string name, string text)
        {
            foreach (Mod peer in peers)
                peer._handlers.GetValueOrDefault(name)?.Invoke(new(LocalClientId, text));
        }

        public void RegisterNetworkPrefab(string id, GameObject prefab) => _prefabs[id] = prefab;

        public void SpawnNetworkPrefab(string id, Vector3 position, Quaternion rotation)
        {
            foreach (Mod peer in s_World)
            {
                GameObject prefab = peer._prefabs[id];
                prefab.transform.position = position;
                peer.Log($"Spawned {id}: {prefab}.");
            }
        }
    }
}
