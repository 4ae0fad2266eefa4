/*
 * Asset that lists enemy prefabs by tier; SpawnManager picks a random entry from the matching list
 * for each enemy it spawns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyDatabase", menuName = "Scriptable Objects/Enemy Database")]
public class EnemyDatabase : ScriptableObject
{
    public List<GameObject> weakEnemies;
    public List<GameObject> midEnemies;
    public List<GameObject> strongEnemies;
    public List<GameObject> bosses;
}
