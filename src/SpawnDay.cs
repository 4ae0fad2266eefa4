/*
 * Empty asset type that can be created from the Scriptable Objects menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Day_", menuName = "Scriptable Objects/Spawn Day Setup")]
public class SpawnDay : ScriptableObject
{
}
