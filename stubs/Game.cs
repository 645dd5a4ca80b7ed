// Stand-in for the game, which can't be had here: the lines on standard input are what players do.
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using SeedsAndCircuits;
using SeedsAndCircuits.DebugConsole;
using SeedsAndCircuits.Mods;
using UnityEngine;

string path = Path.GetFullPath(args[0]);
List<Mod> peers = [Load(0)];
Mod typing = peers[0];
string world = null;
ulong nextId = 1;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ');
    switch (w[0])
    {
        case "host":
            world = w[1] + ".json";
            WorldData.s_Values = File.Exists(world) ? JsonNode.Parse(File.ReadAllText(world)).AsObject() : [];
            Enter(peers[0]);
            break;
        case "join":
            peers.Add(Enter(Load(nextId++)));
            break;
        case "leave":
            Mod gone = Find(w[1]);
            Mod.s_World.Remove(gone);
            peers.Remove(gone);
            gone.OnWorldUnloaded();
            gone.OnUnload();
            Mod.s_World[0].OnPlayerLeft(gone.LocalClientId);
            break;
        case "as":
            typing = Find(w[1]);
            break;
        case "tp":
            typing.Player.transform.position = new(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
            break;
        case "fell":
            GameEvents.TreeFelled?.Invoke(w[1], typing.Player.transform.position);
            break;
        case "craft":
            GameEvents.ItemCrafted?.Invoke(typing.Player, w[1], w[2], int.Parse(w[3]));
            break;
        case "die":
            GameEvents.PlayerDied?.Invoke(typing.Player, w[1]);
            break;
        case "save":
            Mod.s_World[0].OnSavingWorld();
            File.WriteAllText(world, WorldData.s_Values.ToJsonString());
            break;
        default:
            MethodInfo command = typing.GetType().GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<ConsoleCommandAttribute>()?.Name == w[0]);
            DebugConsole.s_Player = typing.Player?.transform;
            Console.WriteLine(command?.Invoke(null, null) ?? $"Unknown command: {w[0]}");
            break;
    }
}
foreach (Mod peer in Mod.s_World)
    peer.OnWorldUnloaded();
Mod.s_World.Clear();
foreach (Mod peer in peers)
    peer.OnUnload();

// A copy of the mod of its own, so that its statics are its own, as on its own machine.
Mod Load(ulong clientId)
{
    Assembly assembly = new AssemblyLoadContext($"client {clientId}").LoadFromAssemblyPath(path);
    var mod = (Mod)Activator.CreateInstance(assembly.GetTypes().First(t => t.IsSubclassOf(typeof(Mod))));
    mod.Folder = Path.GetDirectoryName(path);
    mod.LocalClientId = clientId;
    mod.OnLoad();
    return mod;
}

Mod Enter(Mod peer)
{
    Mod.s_World.Add(peer);
    peer.Player = new GameObject("Player");
    peer.OnWorldLoaded();
    Mod.s_World[0].OnPlayerJoined(peer.LocalClientId);
    return peer;
}

Mod Find(string clientId) => peers.Find(peer => peer.LocalClientId.ToString() == clientId);
