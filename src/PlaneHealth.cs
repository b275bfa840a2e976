/*
 * Tracks a plane's health, spawning smoke at each hit point, and once health runs low makes the
 * plane fall and tip over. Body and wing hits both subtract from the same health value, body hits
 * at double weight. Losing control removes the PlaneMover, enables gravity and schedules destroy
 * after ten seconds. Touching an object tagged "floor" destroys it sooner and notifies the level
 * controller if one was set.
 */
using UnityEngine;

public class PlaneHealth : MonoBehaviour
{

	public float health = 1000.0f;

	public float healthWing = 1000.0f;
	
	public ParticleSystem damageSmoke;

	public ParticleSystem damageSmokeWing;

	public GameObject detenator;

	public Transform engine;

	private bool isDamaged = false;

	private bool isBodyDamaged = false;

	private float currentTime = 0.0f;

	private LoadLevel levelController;

	public float damageAngle = 1;
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update () {
		if (isDamaged && currentTime < damageAngle)
		{
			// Lerp with a fixed factor yields a constant step per frame: with damageAngle 1 at 60
			// fps, t is about 0.0167, giving about 1.5 degrees around X each frame.
			gameObject.transform.Rotate(Vector3.Lerp(Vector3.zero, new Vector3(90, 0, 0), damageAngle * Time.deltaTime));
			
			currentTime += Time.deltaTime;
		}
	}

	public void damageBody(float damage, Vector3 collisionPoint)
	{
		health -= damage * 2;

		var damageSystem = Instantiate(damageSmokeWing, collisionPoint, transform.rotation);
		damageSystem.transform.parent = transform;
		damageSystem.transform.Rotate(new Vector3(0, 180, 0));

		// Engine smoke spawns only once, on the first body hit that drops health below its
		// starting 1000.
		if (health < 1000 && !isBodyDamaged)
		{
			var damageSystemBody = Instantiate(damageSmoke, engine.position, transform.rotation);

			damageSystemBody.transform.parent = transform;
			damageSystemBody.transform.Rotate(new Vector3(0, 180, 0));

			isBodyDamaged = true;
		}

		// The isDamaged guard keeps setLostControl from running twice.
		if (health <= 0 && !isDamaged)
		{
			setLostControl();
		}
	}

	public void destroy()
	{
		Instantiate(detenator, transform.position, Quaternion.identity);

		Destroy(gameObject);
		
		if (levelController != null)
		{
			levelController.planeDestroyed();
		}
	}

	public void damageWing(float damage, Vector3 collisionPoint)
	{
		health -= damage;

		ParticleSystem damageSystem = Instantiate(damageSmokeWing, collisionPoint, transform.rotation);
		damageSystem.transform.parent = transform;
		damageSystem.transform.Rotate(new Vector3(0, 180, 0));
		
		// Wing hits lose control at 100, earlier than body hits at 0.
		if (health < 100 && !isDamaged)
		{
			setLostControl();
		}

		damageSmoke.Emit(1);
	}

	public void setLostControl()
	{
		gameObject.GetComponent<Rigidbody>().useGravity = true;

		// XOR toggles the flag, so a second call would freeze Y again.
		gameObject.GetComponent<Rigidbody>().constraints ^= RigidbodyConstraints.FreezePositionY;

		isDamaged = true;

		Destroy(GetComponent<PlaneMover>());

		Invoke("destroy", 10);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "floor")
		{
			destroy();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		
		if (collision.collider.gameObject.tag == "floor")
		{
			destroy();
		}
	}

	public void setLevelContoller(LoadLevel loadLevel)
	{
		levelController = loadLevel;
	}
}
