using UnityEngine;

public class Obj_OnHit : MonoBehaviour
{
    public Animator myanimation;

    private BoxCollider mycollider;

    public AudioClip hitSound;

    private AudioSource source;



    // Start is called before the first frame update
    void Start()
    {
        mycollider = GetComponent<BoxCollider>();
        myanimation = GetComponent<Animator>();

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Matches the launcher by its exact GameObject name, so renaming it or spawning a clone
        // named "Obj_Launcher(Clone)" stops this branch.
        if (collision.gameObject.name == "Obj_Launcher")
        {
            Debug.Log("BOOM");

            // With isTrigger set, later collisions no longer call OnCollisionEnter here.
            mycollider.isTrigger = true; //sets hitbox to none to stop further puzzles once he gets hit.
            myanimation.Play("Excited");

            source = GetComponent<AudioSource>();
            source.PlayOneShot(hitSound);
        }
    }
}
