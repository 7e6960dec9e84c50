using UnityEngine;

/// <summary>
/// The chef's face in the corner of the level: surprised when something is hit, and a face for each
/// star stage reached.
/// </summary>
public class ChefPortrait : MonoBehaviour
{
    public static ChefPortrait Instance;

    protected Animator animator;

    protected virtual void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void Ahh()
    {
        animator.Play("Ahh");
    }

    public void Animate(int stage)
    {
        animator.Play("Stage" + stage);
    }
}
