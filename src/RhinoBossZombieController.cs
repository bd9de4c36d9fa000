using UnityEngine;

/// <summary>The rhino boss: it charges and is stunned for a while after it rams its target.</summary>
public class RhinoBossZombieController : BaseZombieController
{
    private bool impact;
    private float stunTime;

    public float RotationSpeedMultiplier => stunTime > 0 ? 0 : 1;
    public bool LastRotationsLeft { get; set; }
    public float RotationSpeed { get; set; }
    public Vector2 HeadPosition { get; set; }
    public bool ResetImpact { get; set; }
    public bool ImpactArenaBorder { get; set; }

    /// <summary>A new impact starts the stun; at its end the rhino asks for the impact to be cleared.</summary>
    public bool Impact
    {
        get => impact;
        set
        {
            if (value && !impact)
            {
                stunTime = Config.StunDuration;
            }
            impact = value;
        }
    }

    public override float PreferSpeed => stunTime > 0 ? 0 : base.PreferSpeed;

    private void Update()
    {
        if (stunTime > 0)
        {
            stunTime -= Time.deltaTime;
            if (stunTime <= 0)
            {
                ResetImpact = true;
            }
        }
    }

    private void OnDisable()
    {
        impact = false;
        stunTime = 0;
        ResetImpact = false;
    }
}
