// Stand-in for Netcode for GameObjects (Unity.Netcode): only the members the game's scripts call.
// It plays the server: a ServerRpc call runs in place, and the server may write every NetworkVariable.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Settable here; in Netcode it is read-only and set by spawning.
        /// </summary>
        public bool IsSpawned { get; set; }
    }

    public enum NetworkVariableWritePermission
    {
        Server
    }

    public class NetworkVariable<T>
    {
        public T Value;

        public NetworkVariable(NetworkVariableWritePermission writePerm)
        {
        }
    }

    public class ServerRpcAttribute : Attribute
    {
    }
}
