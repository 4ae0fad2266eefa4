/*
 * Daytime city screen that shows the clock and the player's health bar; its buttons spend hours of
 * the day on healing or upgrades. ChangeTime counts the day down. At zero it hides the panel and
 * raises dayOver, which starts the night.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    [SerializeField] private GameObject cityPanel;
    [SerializeField] private Button sleepButton;
    [SerializeField] private Button upgradeButton;
    [SerializeField] private Button foolButton;
    [SerializeField] private TextMeshProUGUI clock;
    [SerializeField] private Image healthBar;

    public float dayTime;
    public UnityEvent dayOver = new UnityEvent();

    private void Start()
    {
        HealthSystem playerHealth;
        GameManager.Instance.player.TryGetComponent<HealthSystem>(out playerHealth);
        playerHealth.healthChanged.AddListener(UpdateHealthbar);
    }

    public void ChangeTime(float time)
    {
        // Clamped at zero, so spending more hours than remain still ends the day.
        dayTime = Mathf.Max(0f, dayTime - time);
        if (dayTime <= 0)
        {
            ToggleCityPanel(false);
            dayOver.Invoke();
            return;
        }
        int hours = Mathf.FloorToInt(dayTime);
        // With 7.5 hours left, this gives 7 hours and 30 minutes, shown as 07:30.
        int minutes = Mathf.RoundToInt((dayTime - hours) * 60);

        clock.text = $"Времени до ночи:\n{hours:D2}:{minutes:D2}";
    }

    public void ToggleCityPanel(bool active)
    {
        cityPanel.SetActive(active);
    }

    public void Sleep()
    {
        HealthSystem playerHealth;
        GameManager.Instance.player.TryGetComponent<HealthSystem>(out playerHealth);
        // Heals a third of maximum health. From a 16-hour day, two 8-hour actions end the day.
        playerHealth.Heal(playerHealth.maxHealth * 0.33f);
        ChangeTime(8);
    }

    public void FoolAround()
    {
        PlayerController player;
        GameManager.Instance.player.TryGetComponent<PlayerController>(out player);
        player.damage += 1;
        player.moveSpeed += 0.2f;
        // Trades one point of maximum health for small gains in damage, speed and cooldown
        // reduction, at a cost of half an hour.
        player.cooldownReduction += 0.05f;
        player.healthSystem.maxHealth -= 1;
        ChangeTime(0.5f);
    }

    public void Upgrade()
    {
        PlayerController player;
        GameManager.Instance.player.TryGetComponent<PlayerController>(out player);
        player.damage += 5;
        ChangeTime(8f);
    }

    public void UpdateHealthbar(bool damaged)
    {
        HealthSystem playerHealth;
        GameManager.Instance.player.TryGetComponent<HealthSystem>(out playerHealth);
        // Fill is health over maximum health, so 30 of 120 gives 0.25.
        healthBar.fillAmount = playerHealth.health / playerHealth.maxHealth;
    }
}
