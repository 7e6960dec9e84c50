/*
 * Runs a one-off blast: setting activateExplosion makes Update call myExplosion on the next frame,
 * which first toggles the configured animator, script and objects, then finds colliders within
 * exRadius of exSource. Only colliders whose GameObject is listed in effectedObjects and whose
 * Rigidbody is still kinematic are reparented under newParent, given gravity and pushed by an
 * explosion force, and the clip plays at most once per call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveScript : MonoBehaviour
{
    public Transform exSource; //Explosion origin
    public float exPower = 50f; //Explosion force intensity
    public float exRadius = 3f; //Explosion radius of effect
    public List<GameObject> effectedObjects; //List of meshes in radius with explosion radius
    public float exUpforce = 1f; //Apply explosion force upwards from coordinate center
    public bool exploded; //To have the explosion code executed once

    public bool activateExplosion; //Blow em up!!

    //FX
    public AudioClip exFx;
    private AudioSource aSource;

    public Transform newParent;

    public bool deactivateAnimator;
    public bool deactivateScript;
    public bool deactivateObject;
    public bool activateObject;
    public Animator anim2deactivate;
    public MonoBehaviour script2deactivate;
    public GameObject object2deactivate;
    public GameObject object2activate;


    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (activateExplosion)
        {
            // Cleared before the call so one request runs the blast once instead of on every
            // frame.
            activateExplosion = false;
            myExplosion();
        }
    }

    public void myExplosion()
    {
        if (deactivateAnimator)
        {
            anim2deactivate.enabled = false;
        }
        if (deactivateScript)
        {
            script2deactivate.enabled = false;
        }
        if (deactivateObject)
        {
            object2deactivate.SetActive(false);
        }
        if (activateObject)
        {
            object2activate.SetActive(true);
        }
        Vector3 exPos = exSource.transform.position;
        Collider[] gotHit = Physics.OverlapSphere(exPos, exRadius);
        bool playOnce = false;
        foreach (Collider thisHit in gotHit)
        {
            // Colliders inside the sphere whose GameObject is not listed are ignored.
            if (effectedObjects.Contains(thisHit.gameObject))
            {
                Rigidbody rb = thisHit.GetComponent<Rigidbody>();
                // Only kinematic bodies are released, so pieces freed by an earlier call are
                // neither pushed again nor able to replay the clip.
                if (rb.isKinematic)
                {
                    thisHit.transform.SetParent(newParent);
                    rb.useGravity = true;
                    rb.isKinematic = false;
                    rb.AddExplosionForce(exPower, exPos, exRadius, exUpforce);
                    if (exFx && !playOnce)
                    {
                        aSource.PlayOneShot(exFx);
                    }
                    // Set after the first released piece, so the clip plays at most once per call
                    // even when many pieces are hit.
                    playOnce = true;
                }
            }
        }
        exploded = true;
    }
}
