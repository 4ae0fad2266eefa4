/*
 * Runs each night. From the day number it works out how many waves and how many enemies of each
 * tier to send, then spawns the waves on a ring around the world center at fixed intervals. It
 * counts deaths and raises nightFinished once the last wave has spawned and every spawned enemy
 * has died. UIManager's dayOver starts the next night.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpawnManager : MonoBehaviour
{
    public EnemyDatabase enemies;

    [SerializeField] float waveDelay = 10f;
    [SerializeField] float spawnDistance = 50f;
    public UnityEvent nightFinished = new UnityEvent();
    public int enemiesLeft;
    int wavesLeft;

    // Start is called before the first frame update

    private void Start()
    {
        GameManager.Instance.uiManager.dayOver.AddListener(StartNight);
    }

    IEnumerator NightSpawn(int day)
    {
        // Day 1 gives 6 waves, 30 weak, 0 mid and 0 strong. Day 10 gives 12 waves and 7 strong.
        // The wave count reaches its cap of 20 on day 20.
        int totalWaves = Mathf.Min(20, Mathf.FloorToInt(6 + 0.74f * (day - 1)));
        int totalWeaks = Mathf.FloorToInt(14 + 13 * day + 3 * Mathf.Pow(day, 1.25f));
        int totalMids = Mathf.FloorToInt(Mathf.Pow(Mathf.Max(0, day - 2), 0.9f) * 4.3f * Mathf.Max(1f, totalWaves / 6f));
        int totalStrongs = Mathf.FloorToInt(Mathf.Pow(Mathf.Max(0, day - 5), 0.57f) * 3);

        Debug.Log($"Starting night {day} with parameters:\n    Waves {totalWaves}, Weaks {totalWeaks}, Mids {totalMids}, Strongs {totalStrongs}");
        wavesLeft = totalWaves;

        for (int wave = 1; wave <= totalWaves; wave++)
        {
            Debug.Log($"-Calculating params for wave {wave}");
            // The multiplier rises from just over 0.5 to 1.5 across the night, so later waves are
            // larger. On day 1, 30 weak enemies over 6 waves come as 3, 4, 5, 5, 6 and 7.
            float multiplier = 0.5f + (float)wave / totalWaves;
            int duration = Mathf.Max(1, Mathf.FloorToInt(totalWaves / 5));
            // dist is 1 only on waves divisible by totalWaves/duration. On day 10 (12 waves,
            // duration 2), strong enemies come on waves 6 and 12, 3 each from the 7 planned.
            int dist = 1 - Mathf.Min(1, wave % Mathf.FloorToInt(totalWaves / duration));
            int strongsInWave = Mathf.FloorToInt(totalStrongs / duration) * dist;
            int midsInWave = Mathf.FloorToInt((float)totalMids / totalWaves * multiplier);
            int weaksInWave = Mathf.FloorToInt((float)totalWeaks / totalWaves * multiplier);
            // Decremented before spawning, so wavesLeft is already 0 once the final wave is out,
            // and OnUnitDied can then end the night.
            wavesLeft--;
            SpawnWave(weaksInWave, midsInWave, strongsInWave);

            yield return new WaitForSeconds(waveDelay);
        }
    }

    public void StartNight()
    {
        Debug.Log("Night started ;,,;");
        int day = GameManager.Instance.day;
        StartCoroutine("NightSpawn", day);
    }

    void SpawnWave(int weaks, int mids, int strongs)
    {
        Debug.Log("--Wave spawn started");
        enemiesLeft += weaks + mids + strongs;
        // Starts at a random whole-degree angle. Each group then steps 360/count degrees per
        // enemy, so 3 weak enemies sit 120 degrees apart at spawnDistance.
        Vector3 direction = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.forward;
        Vector3 position;

        for (int i = 0; i < weaks; i++)
        {
            Debug.Log($"---Spawning weak #{i}");
            direction = Quaternion.AngleAxis(360f / weaks, Vector3.up) * direction;
            position = GameManager.Instance.worldCenter.position + direction * spawnDistance;

            GameObject spawned = Instantiate(enemies.weakEnemies[Random.Range(0, enemies.weakEnemies.Count)], position, Quaternion.identity);
            // Each prefab must carry a HealthSystem, whose died event feeds the count.
            spawned.TryGetComponent<HealthSystem>(out HealthSystem healthSystem);
            healthSystem.died.AddListener(OnUnitDied);
        }

        for (int i = 0; i < mids; i++)
        {
            Debug.Log($"---Spawning mid #{i}");
            direction = Quaternion.AngleAxis(360f / mids, Vector3.up) * direction;
            position = GameManager.Instance.worldCenter.position + direction * (spawnDistance - 1);

            GameObject spawned = Instantiate(enemies.midEnemies[Random.Range(0, enemies.midEnemies.Count)], position, Quaternion.identity);
            spawned.TryGetComponent<HealthSystem>(out HealthSystem healthSystem);
            healthSystem.died.AddListener(OnUnitDied);
        }

        for (int i = 0; i < strongs; i++)
        {
            Debug.Log($"---Spawning strong #{i}");
            direction = Quaternion.AngleAxis(360f / strongs, Vector3.up) * direction;
            position = GameManager.Instance.worldCenter.position + direction * (spawnDistance - 2);

            GameObject spawned = Instantiate(enemies.strongEnemies[Random.Range(0, enemies.strongEnemies.Count)], position, Quaternion.identity);
            spawned.TryGetComponent<HealthSystem>(out HealthSystem healthSystem);
            healthSystem.died.AddListener(OnUnitDied);
        }

        Debug.Log("--Wave spawn finished");
    }

    private void OnUnitDied()
    {
        enemiesLeft--;
        Debug.Log($"Unit died. {enemiesLeft} left");

        // Both checks are needed, because deaths between waves can empty the count while waves
        // remain.
        if (enemiesLeft <= 0 && wavesLeft == 0)
        {
            nightFinished.Invoke();
        }
    }
}
