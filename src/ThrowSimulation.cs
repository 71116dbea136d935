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
    /// Moves the projectile along a parabola in local x/y toward the target, one step per frame
    /// until the flight time is reached.
    /// </summary>
    IEnumerator SimulateProjectile()
    {
        // Move projectile to the position of throwing object + add some offset if needed.
        Projectile.localPosition = myTransform.localPosition + new Vector3 ( 0,0,0);

        // Calculate distance to target
        float target_Distance = Vector3.Distance(Projectile.localPosition, Target.localPosition);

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
            // Vertical speed falls by gravity·elapsed time, so the step follows the arc, with an
            // error that depends on frame timing.
            Projectile.localPosition += new Vector3(Vx * Time.deltaTime, (Vy - (gravity * elapse_time)) * Time.deltaTime, 0 );

            elapse_time += Time.deltaTime;

            yield return null;
        }
    }
}
