/*
 * Scene-level coordinator reached through the static Instance. At startup it spawns the player, UI
 * and spawner under the world center. It wires the spawner's night end to a new day and the
 * player's death to game over, then starts the first night. Other scripts use it for the player
 * reference, the day counter and the distance to the player.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{  
    public static GameManager Instance;

    [Header("Prefabs")]
    [SerializeField] private GameObject uiPrefab;
    [SerializeField] private GameObject spawnerPrefab;
    [SerializeField] private GameObject playerPrefab;

    [Header("References")]
    public SpawnManager spawnManager;
    public UIManager uiManager;
    public Transform worldCenter;
    [HideInInspector] public PlayerController player;

    public int day = 1;

    private void Awake()
    {
        if (Instance == null)
        {
            // The first instance to wake keeps the slot, and any later one leaves it unchanged.
            Instance = this;
        }
    }

    void Start()
    {
        GameObject playerObject = Instantiate(playerPrefab, worldCenter);
        GameObject uiObject = Instantiate(uiPrefab, worldCenter);
        GameObject spawnerObject = Instantiate(spawnerPrefab, worldCenter);

        player = playerObject.GetComponent<PlayerController>();
        spawnManager = spawnerObject.GetComponent<SpawnManager>();
        uiManager = uiObject.GetComponent<UIManager>();

        spawnManager.nightFinished.AddListener(NewDay);
        player.healthSystem.died.AddListener(GameOver);
        spawnManager.StartNight();

        uiManager.ToggleCityPanel(false);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so any player already in the scene is found before Start
        // replaces the reference with the spawned one.
        player = FindAnyObjectByType<PlayerController>();
    }

    public float PlayerDistance(Vector3 targetPos)
    {
        return Vector3.Distance(player.transform.position, targetPos);
    }

    public void NewDay()
    {
        // The day lasts 16 hours; ChangeTime(0) redraws the clock without spending any time.
        uiManager.dayTime = 16f;
        uiManager.ChangeTime(0f);
        uiManager.ToggleCityPanel(true);

        day++;
    }

    public void GameOver()
    {
        Debug.Log("Game over");
        // A time scale of zero freezes frame-time movement and WaitForSeconds timers.
        Time.timeScale = 0f;
    }
}
