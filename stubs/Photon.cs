// Stand-in for Photon PUN's client and its cloud (classic API, global namespace): one client in this
// process, which connects, joins or makes a room, instantiates registered prefabs and calls RPCs
// on this client at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum ClientState { Disconnected, JoinedLobby, Joined }

public enum PhotonTargets { All }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonMessageInfo { }

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();
    public bool isWriting;
    public PhotonStream(bool isWriting) => this.isWriting = isWriting;
    public void SendNext(object value) => data.Enqueue(value);
    public object ReceiveNext() => data.Dequeue();
}

public class PhotonView : Behaviour
{
    // Scene objects belong to this client, the only one and so the master.
    public bool isMine = true;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            var m = b.GetType().GetMethod(methodName);
            if (m != null && m.IsDefined(typeof(PunRPC), true)) m.Invoke(b, parameters);
        }
    }
}

public static class PhotonNetwork
{
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public static string gameVersion;
    static string room;
    public static ClientState connectionStateDetailed;
    public static bool connected => connectionStateDetailed != ClientState.Disconnected;

    static void Callback(string name)
    {
        foreach (var g in Engine.All()) g.SendMessage(name);
    }

    public static void ConnectUsingSettings(string version)
    {
        gameVersion = version;
        connectionStateDetailed = ClientState.JoinedLobby;
        Callback("OnJoinedLobby");
    }

    // Only a room that this client made is ever open here.
    public static void JoinRandomRoom()
    {
        connectionStateDetailed = room == null ? ClientState.JoinedLobby : ClientState.Joined;
        Callback(room == null ? "OnPhotonRandomJoinFailed" : "OnJoinedRoom");
    }

    public static void CreateRoom(string roomName)
    {
        room = roomName ?? Guid.NewGuid().ToString();
        connectionStateDetailed = ClientState.Joined;
        Callback("OnJoinedRoom");
    }

    public static void Disconnect() => (connectionStateDetailed, room) = (ClientState.Disconnected, null);

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) =>
        (GameObject)UnityEngine.Object.Instantiate(prefabs[prefabName], position, rotation);

    public static void Destroy(GameObject target) => UnityEngine.Object.Destroy(target);
}
