/*
 * Drives an enemy that walks toward a target every frame and, on a 0.2-second tick, decides
 * whether to chase the player and whether to cast a skill. The target starts as the world center.
 * It switches to the player when the player comes within detectRange, and goes back to the center
 * after 50 ticks out of range. Casting a skill turns the component off, which stops the per-frame
 * walk while the tick keeps rescheduling itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Unit
{
    [SerializeField] private float detectRange = 2f;
    private float playerDistance;
    /// <summary>
    /// Ticks left before the chase ends; at 0.2 seconds per tick, 50 ticks is about 10 seconds out
    /// of range.
    /// </summary>
    private int followReset = 50;
    private Transform target;

    bool following => followReset > 0;

    protected override void Awake()
    {
        base.Awake();

        // Enemy skills filter their hits by this mask, so they strike only the player layer.
        layerMask = LayerMask.GetMask("Player");
    }

    // Start is called before the first frame update
    private void Start()
    {
        target = GameManager.Instance.worldCenter;

        StartCoroutine("LifeCycle");
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = target.position - transform.position;
        direction = direction.normalized;
        direction.y = 0f;

        moveDirection = direction;
        transform.rotation = Quaternion.LookRotation(moveDirection.normalized);

        controller.Move(moveDirection * moveSpeed * moveScale * Time.deltaTime);
    }

    private IEnumerator LifeCycle()
    {
        // While the component is disabled, a tick only waits and reschedules.
        if (enabled)
        {
            TryFollow();
            TryCast();

            if (!following)
            {
                target = GameManager.Instance.worldCenter;
            }
        }

        yield return new WaitForSeconds(0.2f);
        // Each pass ends by starting a fresh coroutine instead of looping, so the tick keeps
        // repeating.
        StartCoroutine(LifeCycle());
    }

    private void TryFollow()
    {
        playerDistance = GameManager.Instance.PlayerDistance(transform.position);

        if (playerDistance <= detectRange)
        {
            target = GameManager.Instance.player.transform;
            followReset = 50;
        }
        else
        {
            followReset--;
        }
    }

    private void TryCast()
    {
        playerDistance = GameManager.Instance.PlayerDistance(transform.position);

        foreach (Skill skill in skills)
        {
            // Picks the first slot that is filled, off cooldown and in range of the player, so at
            // most one skill is cast per tick.
            if (skill == null ||
                skill.onCooldown ||
                playerDistance > skill.skillStats.range)
            { }
            else
            {
                skill.Cast();
                enabled = false;
                break;
            }
        }
    }

    public void OnDamageTaken(bool damaged)
    {
        if (damaged == false)
        {
            return;
        }
        else
        {
            // Only damage triggers the flash; heals report false and are ignored.
            StartCoroutine("flash");
        }
    }

    IEnumerator flash()
    {
        MeshRenderer[] _renderers = transform.Find("Visuals").GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mesh in _renderers)
        {
            mesh.material.color = Color.white;
        }

        yield return new WaitForSeconds(0.1f);

        foreach (MeshRenderer mesh in _renderers)
        {
            mesh.material.color = Color.red;
        }
    }

    public override void Death()
    {
        Destroy(gameObject);
    }
}
