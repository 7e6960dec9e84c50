using UnityEngine;

/// <summary>
/// The second chef's face, beside the first; it reacts the same way.
/// </summary>
public class ChefPortrait2 : ChefPortrait
{
    public static new ChefPortrait2 Instance;

    protected override void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }
}
