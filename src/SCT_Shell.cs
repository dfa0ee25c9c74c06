/*
 * A projectile that re-enables its colliders shortly after spawning and destroys itself after
 * lifeTime seconds. On a trigger contact it plays its explosion effects, stops, hides, and is
 * removed two seconds later. Start and OnTriggerEnter schedule destruction independently.
 */
using UnityEngine;
using System.Collections;

public class SCT_Shell : MonoBehaviour {

	public float lifeTime  = 2f;
	public int shellDamage = 10;

	public ParticleSystem m_ExplosionParticles;
	public AudioSource m_ExplosionAudio;

    void OnTriggerEnter(Collider col)
    {
        m_ExplosionParticles.Play();
        m_ExplosionAudio.Play();
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Both colliders are disabled so one shell triggers once. Destruction waits 2 s so the
        // explosion plays out.
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<SphereCollider>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        Destroy(gameObject, 2f);
    }

    IEnumerator Start()
	{
		yield return new WaitForSeconds(0.05f);
		GetComponent<BoxCollider>().enabled = true;
		GetComponent<SphereCollider>().enabled = true;
		
		yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
}
