/*
 * A singleton score bar image that starts empty; Fill sets its amount directly, and Animate passes
 * the stage to the animator. Stage 1 sets a Radial180 fill and stage 2 a horizontal fill, both
 * with origin 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreFill : MonoBehaviour
{
    public static ScoreFill Instance;

    Animator anim;
    Image image;

    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        image.fillAmount = 0;

        anim = GetComponent<Animator>();
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Fill(float fillPercent)
    {
        image.fillAmount = fillPercent;
    }

    /// <summary>
    /// The animator gets every stage, while the fill method changes only at stages 1 and 2.
    /// </summary>
    public void Animate(int animStage)
    {
        anim.SetInteger("Stage", animStage);
        if (animStage == 1)
        {
            image.fillMethod = Image.FillMethod.Radial180;
            image.fillOrigin = 0;
        }

        if(animStage == 2)
        {
            image.fillMethod = Image.FillMethod.Horizontal;
            image.fillOrigin = 0;
        }
    }
}
