using UnityEngine;

/// <summary>
/// Charged area skill. Casting slows the owner and grows an indicator to the size of the range.
/// Blast then damages everything within range, restores the owner's speed and reports the cast
/// finished.
/// </summary>
public class Skill_Blast : Skill
{
    [SerializeField] ScaleOverTime indicatorScale;
    [SerializeField] float slowAmount = .5f;

    float initScale;

    private void Awake()
    {
        indicatorScale.newScale = new Vector3(skillStats.range, skillStats.range, 1f);
    }

    protected override void SkillAction()
    {
        initScale = owner.moveScale;
        // With slowAmount 0.5, a move scale of 1 drops to 0.5 until Blast restores the saved 1.
        owner.moveScale *= slowAmount;

        indicatorScale.StartScale();
    }

    public void Blast()
    {
        foreach (RaycastHit hit in SphereCast())
        {
            if (hit.collider.gameObject.TryGetComponent<HealthSystem>(out HealthSystem healthSystem))
            {
                healthSystem.DealDamage(owner.damage * skillStats.damageMultiplier);
            }
        }

        owner.moveScale = initScale;
        castFinished.Invoke();
    }
}
