using UnityEngine;

/// <summary>
/// Fires single raycast shots, each drawn by a new line instance, no more often than fireDelay
/// allows.
/// </summary>
public class LaserGun : MonoBehaviour {
	
	/// <summary>
	/// This is the line drawn when a projectile is
	/// shot.
	/// </summary>
	public LineRenderer line;
	
	/// <summary>
	/// how long a projectile should be
	/// </summary>
	public int projectileRange = 50;
	

	public float fireDelay = 1;
	public int damage = 10;
	float lastShot = 0;
	

	void Start ()
	{
		// Starting at -fireDelay lets the first Fire succeed at any time after zero.
		lastShot = -fireDelay;
	}
	
	void Update ()
	{

	}
	
	/// <summary>
	/// Fire this instance.
	/// </summary>
	public void Fire()
	{
		if(Time.time > fireDelay + lastShot) {
			// Every shot creates a new line object. Nothing here removes it.
			LineRenderer lr = (LineRenderer)Instantiate
				(line, transform.position, transform.rotation);
			
			Ray ray = new Ray(transform.position, transform.forward);
			
			lr.SetPosition(0, ray.origin);
			
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit,  projectileRange))
			{
				lr.SetPosition(1, hit.point);
				RaycastProjectile rp = lr.GetComponent<RaycastProjectile>();
				if (rp != null)
				{
					rp.Detonate(hit.point,Quaternion.FromToRotation(Vector3.up, hit.normal));
				}
				// Damage goes by message to the hit collider and its parents. A missing receiver
				// is not an error.
				hit.collider.SendMessageUpwards("ApplyDamage", damage,SendMessageOptions.DontRequireReceiver);
			}
			else
				lr.SetPosition (1, ray.GetPoint (projectileRange));
			lastShot = Time.time;
		}
	}
}
