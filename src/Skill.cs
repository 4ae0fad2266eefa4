/*
 * Base for castable abilities owned by a Unit. Cast enforces the cooldown and calls the subclass's
 * SkillAction, and the cast helpers find targets on the owner's layer mask. Unit.Awake assigns the
 * owner before Start checks it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Skill : MonoBehaviour
{
    [SerializeField] public SkillStats skillStats;

    /// <summary>
    /// Absolute Time.time at which the skill is ready again, not a remaining duration.
    /// </summary>
    [HideInInspector] public float cooldownTime = 0f;
    public Unit owner;

    public UnityEvent castFinished;

    public bool onCooldown
    {
        get
        {
            return cooldownTime - Time.time > 0;
        }
    }

    private void Awake()
    {
        enabled = false;
    }

    private void Start()
    {
        if (owner == null)
        {
            Destroy(gameObject);
        }
    }

    public void Cast()
    {
        if (cooldownTime - Time.time <= 0)
        {
            Debug.Log(owner.name + " Cast Skill");
            // A cast at time 10 with cooldown 2 makes the skill ready again at 12.
            cooldownTime = Time.time + skillStats.cooldown;
            
            SkillAction();
        }
    }

    protected RaycastHit[] SphereCast()
    {
        return Physics.SphereCastAll(transform.position, skillStats.range, Vector3.up, 0f, owner.layerMask);
    }

    protected RaycastHit[] BoxCast()
    {
        Vector3 boxPosition = transform.position + owner.transform.rotation * Vector3.forward * (skillStats.range/2 + 0.5f);
        // These are half-extents. With range 2 the box is centered 1.5 ahead and spans 8 wide, 2
        // high, and 0.5 to 2.5 in front of the skill.
        Vector3 boxSize = new Vector3(skillStats.range * 2, 1f, skillStats.range/2f);

        return Physics.BoxCastAll(boxPosition, boxSize, owner.transform.rotation * Vector3.forward, owner.transform.rotation, 0, owner.layerMask);
    }

    protected virtual void SkillAction()
    {
    }
}
