// Unity's part: the scene, prefabs and data assets that the inspector would hold, the input devices and the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the whole game in code at Load and then drives it. Run advances fixed frames, Do turns a
/// typed command into input actions or button clicks, and Status reads the result back as one line.
/// Only the game manager is kept; the player, UI and enemies are reached through it or found with
/// Object.FindObjectsByType.
/// </summary>
public class Scene
{
    /// <summary>
    /// Step in seconds for every Engine.Tick made here. Run turns a duration into a count of these,
    /// so one second is 50 frames.
    /// </summary>
    public const float Frame = 0.02f;
    public GameManager gameManager;

    /// <summary>
    /// Everything is created after Engine.Clear, and one frame is ticked before returning. The
    /// tests count three enemies straight after Load, so the first wave is already out by then.
    /// </summary>
    public static Scene Load()
    {
        Engine.Clear();
        Transform worldCenter = new GameObject("World Center").transform;
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 20f, 0f);
        // With this size and the camera's 600-pixel height, one screen pixel is 2 × 15 / 600 =
        // 0.05 units. So "look 600 300" on the 800-wide screen casts down from (10, 20, 0) and
        // hits the floor at (10, 0, 0), straight along +x.
        camera.AddComponent<Camera>().orthographicSize = 15f;

        EnemyDatabase enemies = new EnemyDatabase
        {
            weakEnemies = new List<GameObject> { EnemyPrefab(Stats("Weak", 20f, 2f, 0f, 5f), SkillStats("Weak Blast", 3f, 1.5f, 1f)) },
            midEnemies = new List<GameObject> { EnemyPrefab(Stats("Mid", 40f, 1.5f, 0f, 10f), SkillStats("Mid Blast", 4f, 2f, 1f)) },
            strongEnemies = new List<GameObject> { EnemyPrefab(Stats("Strong", 100f, 1f, 0f, 20f), SkillStats("Strong Blast", 5f, 2.5f, 1f)) },
            bosses = new List<GameObject>()
        };
        UnitStats playerStats = Stats("Player", 100f, 5f, 1f, 10f);
        Scene scene = new Scene { gameManager = new GameObject("Game Manager").AddComponent<GameManager>() };
        scene.gameManager.worldCenter = worldCenter;
        // Each prefab is handed over as a function that builds it, and Serialize writes it into
        // the manager's fields by name. The spawner's Serialize returns the SpawnManager, so
        // .gameObject is taken from it; its spawnDistance of 20 is where the tests find the first
        // wave.
        Serialize(scene.gameManager,
            "playerPrefab", new GameObject("Player", () => Player(playerStats)),
            "uiPrefab", new GameObject("UI", Ui),
            "spawnerPrefab", new GameObject("Spawner", () => Serialize(new GameObject("Spawner").AddComponent<SpawnManager>(),
                "enemies", enemies, "waveDelay", 5f, "spawnDistance", 20f).gameObject));

        // Both whetstones share one ItemStats object. The idol's corruption of 10 is the one the
        // tests expect to be refused.
        ItemStats whetstone = Item("Whetstone", 1, StatType.Damage, 5f);
        Collectable(whetstone, new Vector3(3f, 0f, 0f));
        Collectable(whetstone, new Vector3(5f, 0f, 0f));
        Collectable(Item("Cursed Idol", 10, StatType.Damage, 50f), new Vector3(-3f, 0f, 0f));
        Engine.Tick(Frame);
        return scene;
    }

    /// <summary>
    /// Takes alternating field names and values, so ("item", item) sets one field. An odd count
    /// throws IndexOutOfRangeException on the missing value, and a value of the wrong type makes
    /// SetValue throw ArgumentException. Returning the target lets a new component be configured
    /// and used in one expression.
    /// </summary>
    static T Serialize<T>(T target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
            Field(target, (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        return target;
    }

    /// <summary>
    /// Searches the runtime type and then each base type, public and private fields alike, so a
    /// field declared on a base class is found too. A name found nowhere runs past object to a null
    /// type, and the next GetField throws NullReferenceException.
    /// </summary>
    static FieldInfo Field(object target, string name)
    {
        FieldInfo field = null;
        for (Type type = target.GetType(); field == null; type = type.BaseType)
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return field;
    }

    /// <summary>
    /// Read side of Field, used by Status and the tests for private UI fields. A wrong T throws
    /// InvalidCastException.
    /// </summary>
    public static T Get<T>(object target, string name) => (T)Field(target, name).GetValue(target);

    /// <summary>
    /// Passing false keeps the new object's zero local position, so every child sits exactly on its
    /// parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static UnitStats Stats(string name, float health, float speed, float regeneration, float damage) => new UnitStats
    {
        unitName = name,
        maxHealth = new Stat(StatType.MaxHealth, health),
        moveSpeed = new Stat(StatType.MoveSpeed, speed),
        regeneration = new Stat(StatType.Regeneration, regeneration),
        damage = new Stat(StatType.Damage, damage),
        damageMultiplier = new Stat(StatType.DamageMultiplier, 1f),
        aoeMultiplier = new Stat(StatType.AoeMultiplier, 1f)
    };

    /// <summary>
    /// cooldown is an auto-property, so it is written through its backing field by name. Each skill
    /// gets its own Sprite, which the tests expect its slot's icon to show.
    /// </summary>
    static SkillStats SkillStats(string name, float cooldown, float range, float damageMultiplier) => Serialize(
        new SkillStats { skillName = name, skillIcon = new Sprite(), range = range, damageMultiplier = damageMultiplier }, "<cooldown>k__BackingField", cooldown);

    static ItemStats Item(string name, int corruption, StatType stat, float value) => new ItemStats
    {
        itemName = name,
        itemType = ItemType.STATS,
        stats = new List<Stat> { new Stat(stat, value) },
        corruption = corruption
    };

    /// <summary>
    /// The trigger flag lets CharacterController.Move send OnTriggerEnter to the Scr_Collectable
    /// when a mover first touches it. Both radii default to 0.5, so contact starts at a centre
    /// distance of 1.
    /// </summary>
    static void Collectable(ItemStats item, Vector3 position)
    {
        GameObject collectable = new GameObject(item.itemName);
        collectable.transform.position = position;
        collectable.AddComponent<Collider>().isTrigger = true;
        Serialize(collectable.AddComponent<Scr_Collectable>(), "item", item);
    }

    // A blast skill with its indicator, whose growth ends in the blast.
    static Skill_Blast Blast(GameObject unit, SkillStats stats)
    {
        GameObject skill = Child(stats.skillName, unit);
        ScaleOverTime indicator = Serialize(Child("Indicator", skill).AddComponent<ScaleOverTime>(), "autoStart", false);
        Skill_Blast blast = Serialize(skill.AddComponent<Skill_Blast>(), "skillStats", stats, "indicatorScale", indicator);
        indicator.scaleFinished.AddListener(blast.Blast);
        return blast;
    }

    static GameObject Player(UnitStats stats)
    {
        GameObject player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        player.AddComponent<CharacterController>();
        PlayerInput input = player.AddComponent<PlayerInput>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.healthSystem = player.AddComponent<HealthSystem>();
        controller.healthSystem.healthChanged.AddListener(controller.OnHealthChanged);
        controller.availableFaith = 3;
        var bindings = new (string, Action<InputAction.CallbackContext>)[]
        {
            ("Move", controller.OnMove), ("Look", controller.OnLook), ("Attack", controller.OnAttack),
            ("Secondary", controller.OnSecondary), ("Utility", controller.OnUtility), ("Special", controller.OnSpecial)
        };
        // Each action is wired for started, performed and canceled, so its handler sees both press
        // and release. These are the names Do looks up.
        foreach ((string name, Action<InputAction.CallbackContext> call) in bindings)
        {
            InputAction action = input.actions.AddAction(name);
            action.started += call;
            action.performed += call;
            action.canceled += call;
        }

        GameObject attack = Child("Attack", player);
        // The array order is the HUD slot order built below: slot 0 is the attack and slot 1 the
        // dash.
        Skill[] skills =
        {
            Serialize(attack.AddComponent<SkillAttack>(), "skillStats", SkillStats("Attack", 0.5f, 2f, 1f), "particles", attack.AddComponent<ParticleSystem>()),
            Serialize(Child("Dash", player).AddComponent<SkillDash>(), "skillStats", SkillStats("Dash", 3f, 0f, 1f)),
            Blast(player, SkillStats("Blast", 4f, 3f, 2f)),
            Blast(player, SkillStats("Nova", 10f, 6f, 4f))
        };
        Serialize(controller, "baseStats", stats, "skills", skills);

        GameObject hud = Child("HUD", player);
        for (int i = 0; i < skills.Length; i++)
        {
            GameObject slotObject = Child("Slot " + i, hud);
            SkillSlot slot = Serialize(slotObject.AddComponent<SkillSlot>(),
                "skillIcon", Child("Icon", slotObject).AddComponent<Image>(), "cooldownBar", Child("Cooldown", slotObject).AddComponent<Image>());
            slot.skill = skills[i];
            // slot is declared inside the loop, so each listener captures its own slot and starts
            // that slot's RunCooldown coroutine when its skill finishes casting.
            skills[i].castFinished.AddListener(() => slot.StartCoroutine("RunCooldown"));
        }
        return player;
    }

    static GameObject Ui()
    {
        GameObject ui = new GameObject("UI");
        UIManager manager = ui.AddComponent<UIManager>();
        GameObject panel = Child("City Panel", ui);
        Button Button(string name, UnityAction click)
        {
            Button button = Child(name, panel).AddComponent<Button>();
            button.onClick.AddListener(click);
            return button;
        }
        // Do matches the button names Sleep, Upgrade and Fool in lower case. Every button sits
        // under the city panel; the health bar hangs off the UI root instead.
        Serialize(manager, "cityPanel", panel, "sleepButton", Button("Sleep", manager.Sleep), "upgradeButton", Button("Upgrade", manager.Upgrade),
            "foolButton", Button("Fool", manager.FoolAround), "clock", Child("Clock", panel).AddComponent<TextMeshProUGUI>(),
            "healthBar", Child("Health Bar", ui).AddComponent<Image>());
        return ui;
    }

    /// <summary>
    /// The build function closes over stats and skillStats, so every enemy from one prefab shares
    /// the same UnitStats and SkillStats objects.
    /// </summary>
    static GameObject EnemyPrefab(UnitStats stats, SkillStats skillStats) => new GameObject(stats.unitName, () =>
    {
        GameObject enemy = new GameObject(stats.unitName) { layer = LayerMask.NameToLayer("Enemy") };
        enemy.AddComponent<CharacterController>();
        Enemy unit = enemy.AddComponent<Enemy>();
        unit.healthSystem = enemy.AddComponent<HealthSystem>();
        unit.healthSystem.died.AddListener(unit.Death);
        unit.healthSystem.healthChanged.AddListener(unit.OnDamageTaken);
        Child("Visuals", enemy).AddComponent<MeshRenderer>().material.color = Color.red;
        Skill_Blast blast = Blast(enemy, skillStats);
        // When its blast finishes, the Enemy component is enabled again; the tests see it disabled
        // mid-cast.
        blast.castFinished.AddListener(() => unit.enabled = true);
        Serialize(unit, "baseStats", stats, "skills", new Skill[] { blast }, "detectRange", 6f);
        return enemy;
    });

    /// <summary>
    /// Rounds rather than truncates, since a quotient like 0.06 / 0.02 can land just under 3 in
    /// floats. 0.5 s gives 25 frames, while anything under 0.01 s, zero or negative gives none.
    /// </summary>
    public void Run(float seconds)
    {
        for (int frame = Mathf.RoundToInt(seconds / Frame); frame > 0; frame--)
            Engine.Tick(Frame);
    }

    // One typed command: the keyboard, mouse, gamepad and screen of a player.
    public string Do(string line)
    {
        // Extra spaces are dropped, and an empty line becomes command "" and reaches the default
        // case. Number throws FormatException on a non-number and IndexOutOfRangeException on a
        // missing word; neither is caught.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault() ?? "";
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        PlayerInput input = gameManager.player.GetComponent<PlayerInput>();
        switch (command)
        {
            case "wait":
                Run(Number(1));
                break;
            case "move":
                Vector2 stick = new Vector2(Number(1), Number(2));
                // The second argument is false only for a zero stick, the way a released stick
                // reads.
                input.actions["Move"].Actuate(stick, stick.x != 0f || stick.y != 0f);
                break;
            case "look":
                input.actions["Look"].Actuate(new Vector2(Number(1), Number(2)), true);
                break;
            case "scheme":
                input.currentControlScheme = words[1];
                break;
            case "attack" or "secondary" or "utility" or "special":
                // "attack" becomes "Attack", matching the action names wired in Player. Pressing
                // and releasing with no tick between gives one tap within a single frame.
                InputAction button = input.actions[char.ToUpper(command[0]) + command[1..]];
                button.Actuate(1f, true);
                button.Actuate(0f, false);
                break;
            case "sleep" or "upgrade" or "fool":
                // Only a button whose lowercased name equals the command is clicked. When none is
                // found, the message is printed and the null-conditional call does nothing.
                Button shown = Object.FindObjectsByType<Button>().FirstOrDefault(b => b.name.ToLower() == command);
                if (shown == null)
                    Console.WriteLine($"The city panel is hidden: there is no {command} button to click.");
                shown?.onClick.Invoke();
                break;
            default:
                Console.WriteLine($"Unknown command: {line}");
                break;
        }
        return Status();
    }

    public string Status()
    {
        PlayerController player = gameManager.player;
        UIManager ui = gameManager.uiManager;
        Enemy[] enemies = Object.FindObjectsByType<Enemy>();
        // Formats invariantly so numbers use a dot, and turns clock line breaks into spaces so the
        // status stays on one line for tests searching phrases such as "city panel shown".
        // Cooldown bars are listed in child order, which is the skill order.
        return FormattableString.Invariant($"[{Time.time:F2}s] day {gameManager.day}, clock \"{Get<TextMeshProUGUI>(ui, "clock").text.Replace('\n', ' ')}\", city panel {(Get<GameObject>(ui, "cityPanel").activeSelf ? "shown" : "hidden")}, player at {player.transform.position} facing {player.transform.rotation * Vector3.forward}, health {player.healthSystem.health:F1}/{player.healthSystem.maxHealth:F1}, health bar {Get<Image>(ui, "healthBar").fillAmount:F2}, damage {player.damage:F1}, speed {player.moveSpeed:F1}, enemies {enemies.Length} with {enemies.Sum(e => e.healthSystem.health):F0} health, cooldown bars {string.Join(" ", player.GetComponentsInChildren<SkillSlot>().Select(s => Get<Image>(s, "cooldownBar").fillAmount.ToString("F2", CultureInfo.InvariantCulture)))}");
    }
}
