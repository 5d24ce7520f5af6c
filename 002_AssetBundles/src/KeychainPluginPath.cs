using UnityEngine;

/// <summary>
/// An empty ScriptableObject type that carries no data of its own.
/// </summary>
public class KeychainPluginPath : ScriptableObject
{
}
