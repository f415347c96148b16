/*
 * Detaches a rocket part. StartDetach swaps the material, stops the exhaust particles and plays
 * the optional sound. Update then slides the part along the given direction while fading it out,
 * and destroys it at the end.
 */
using UnityEngine;

public class Rocket_fadeintoNothingness : MonoBehaviour
{
    bool started = false;
    public float fadestart;
    public float fadetime;
    float timecounter;

    Vector3 direction;
    public Material newMaterial;
    public ParticleSystem[] exhausts;
    public AudioSource detachsound;



    public void StartDetach(Vector3 thedirection)
    {
        started = true;
        direction = thedirection;
        GetComponent<Renderer>().material = newMaterial;
        foreach (ParticleSystem p in exhausts)
        {
            p.Stop();
        }
        if (detachsound != null)
            detachsound.Play();
    }

    void Update()
    {
        if (started)
        {
            timecounter += Time.deltaTime;
            // Moves in local space at direction units per second.
            transform.Translate(direction * Time.deltaTime);

            // Alpha falls linearly while RGB is kept. With fadetime 2 and 0.5 s elapsed, alpha is
            // 1 - 0.25 = 0.75.
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 1f - (1f / fadetime * timecounter));

            if (timecounter > fadetime)
            {
                Destroy(gameObject);
            }
        }

    }

}
