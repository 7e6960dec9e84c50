/*
 * A singleton image that starts empty, takes its fill amount from Fill, and passes the stage to
 * its Animator "Stage" integer; stage 1 also turns it white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreFill2 : MonoBehaviour
{
    public static ScoreFill2 Instance;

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

    public void Animate(int animStage)
    {
        anim.SetInteger("Stage", animStage);
        if (animStage == 1)
        {
            image.color = Color.white;
        }
    }
}
