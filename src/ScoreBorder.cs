/*
 * A singleton border image that starts empty and fills in thirds as the score stage rises; Awake
 * publishes Instance for callers of Animate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBorder : MonoBehaviour
{
    public static ScoreBorder Instance;

    Image image;

    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        image.fillAmount = 0;
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Stage 1 or below, including 0, gives a third and stage 2 gives two thirds; any stage above 3
    /// leaves the fill unchanged.
    /// </summary>
    public void Animate(int animStage)
    {
        if (animStage <= 1)
        {
            image.fillAmount = 0.333f;
        }

        if (animStage == 2)
        {
            image.fillAmount = 0.667f;
        }

        if (animStage == 3)
        {
            image.fillAmount = 1f;
        }
    }
}
