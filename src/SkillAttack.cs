using UnityEngine;

/// <summary>
/// Melee skill that plays a particle effect and deals the owner's damage to every health component
/// in the box in front of the owner. It reports the cast finished at once.
/// </summary>
public class SkillAttack : Skill
{
    [SerializeField] private ParticleSystem particles;

    private void Start()
    {
        var shape = particles.shape;
        var main = particles.main;

        shape.shapeType = ParticleSystemShapeType.SingleSidedEdge;
        shape.scale = new Vector3(skillStats.range, 1, 1);
        // The start speed is rolled once per instance, from 0 up to six times the range.
        main.startSpeed = Random.Range(0, 6 * skillStats.range);
    }

    protected override void SkillAction()
    {
        particles.Play();

        foreach (RaycastHit hit in BoxCast())
        {
            if (hit.collider.TryGetComponent<HealthSystem>(out HealthSystem healthSystem))
            { 
                healthSystem.DealDamage(owner.damage);
            }
        }

        castFinished.Invoke();
    }
}
