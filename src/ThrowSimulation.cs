using UnityEngine;
using System.Collections;

public class ThrowSimulation : MonoBehaviour {

    public Transform Projectile;
    public Transform Target;

    public float firingAngle = 45.0f;
    public float gravity = 9.8f;

    public float scale = 100.0f;

    private Transform myTransform;

    public bool isSim;
    void Awake()
    {
        myTransform = transform;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isSim) { isSim = false; StartCoroutine(SimulateProjectile()); }
    }

    /// <summary>
    /// Moves the projectile along a parabola toward the target, y being the height, one step per frame
    /// until the flight time is reached.
    /// </summary>
    IEnumerator SimulateProjectile()
    {
        // Move projectile to the position of throwing object + add some offset if needed.
        Projectile.localPosition = myTransform.localPosition + new Vector3 ( 0,0,0);

        // Calculate distance to target along the ground; y is the height
        Vector3 toTarget = Target.localPosition - Projectile.localPosition;
        float target_Distance = Vector3.Distance(Projectile.localPosition, new Vector3(Target.localPosition.x, Projectile.localPosition.y, Target.localPosition.z));

        // Calculate the velocity needed to throw the object to the target at specified angle.
        float projectile_Velocity = target_Distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        // Extract the X  Y componenent of the velocity
        float Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        // Velocity is the square root of distance·g/sin(2θ). For example, d=100, g=9.8, θ=45°
        // gives √980 ≈ 31.3.
        float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        // Calculate flight time.
        float flightDuration = target_Distance / Vx;

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // Ground speed Vx points at the target; vertical speed falls by gravity·elapsed time and
            // climbs the height difference over the flight, with an error that depends on frame timing.
            Projectile.localPosition += new Vector3(toTarget.x / flightDuration * Time.deltaTime, (Vy - (gravity * elapse_time) + toTarget.y / flightDuration) * Time.deltaTime, toTarget.z / flightDuration * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }
    }
}
