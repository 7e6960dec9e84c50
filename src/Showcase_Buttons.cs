/*
 * Character showcase selector: a button passes an index from 1 to 6, which drives both animators,
 * fills the name, emotion and description texts, tints the background and shows the matching
 * character object. Matching is by child name, so each child of Characters must be named exactly
 * as one of the SelectCharacter strings set below.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Showcase_Buttons : MonoBehaviour {

    public Animator vegetables;
    public Animator animals;
    public int button_index;
    public Text menu_name;
    public TMP_Text menuEmotion;
    public TMP_Text menuDescription;
    public float typeDuration = 1.5f, startDelay = 0.25f, linebreakDuration;
    public Transform Characters;
    public SpriteRenderer bg_color;
    private string SelectCharacter;

    /// <summary>
    /// The parameter hides the button_index field, which this method never sets.
    /// </summary>
    public void characterChange(int button_index) {
        // Both animators receive the raw index before the switch, so even an index outside 1–6
        // changes their Character parameter.
        vegetables.SetInteger("Character", button_index);
        animals.SetInteger("Character", button_index);
        GameControl.control.buttonClick();

        // An index outside 1–6 leaves the texts and colour as they were and SelectCharacter at its
        // previous value; before any valid pick that value is null, and then every character is
        // hidden.
        switch (button_index) {
            case 1:
                menu_name.text = "Pomoh";
                menuEmotion.text = ("Joy");
                menuDescription.text =  ("Mischief incarnate and enjoying every moment of it. A fearless extrovert in miniature form.");
                SelectCharacter = "Pomoh";
                // Each case sets a pale tint with alpha 0.95 by lowering one or two channels to
                // 0.8 or 0.9.
                bg_color.color = new Color(1f, 0.8f, 0.8f, 0.95f);
                break;
            case 2:
                menu_name.text = "QQ Kitty";
                menuEmotion.text = "Sadness";
                menuDescription.text =  ("Helpless kitty that takes one step at a time, but still falls victim to every trap. The smell of onions makes her cry.");
                SelectCharacter = "QQKitty";
                bg_color.color = new Color(1f, 1f, 0.8f, 0.95f);
                break;
            case 3:
                menu_name.text = "Pepper Pup";
                menuEmotion.text = "Anger";
                menuDescription.text =  ("Pomoh's best friend and occasional mount. Easily excited and gets HOT when angry.");
                SelectCharacter = "PepperPup";
                bg_color.color = new Color(0.8f, 1f, 0.8f, 0.95f);
                break;
            case 4:
                menu_name.text = "E.P. Porkins";
                menuEmotion.text = "Disgust";
                menuDescription.text =  ("An evolved eggplant with a degree in vegenomics. His ego \"stems\" from his fashionable taste in hats.");
                SelectCharacter = "EPPorkins";
                bg_color.color = new Color(1f, 0.8f, 1f, 0.95f);
                break;
            case 5:
                menu_name.text = "Rolli Cauli";
                menuEmotion.text = "Fear";
                menuDescription.text =  ("A kind soul that lazily watches the kitchen chaos unfold... then falls asleep in the middle of it all.");
                SelectCharacter = "RolliCauli";
                bg_color.color = new Color(1f, 1f, 1f, 0.95f);
                break;
            case 6:
                menu_name.text = "The Chef";
                menuEmotion.text = "Surprise";
                menuDescription.text =  ("A responsible restaurateur that wanted the freshest ingredients, but got more than he bargained for.");
                SelectCharacter = "Chef";
                bg_color.color = new Color(0.8f, 0.9f, 1f, 0.95f);
                break;
        }

        // Every child is visited, so exactly the children named SelectCharacter end up active and
        // all others inactive.
        foreach (Transform child in Characters) {
            if (child.name == SelectCharacter) {
                child.gameObject.SetActive(true);
            } else {
                child.gameObject.SetActive(false);
            }
        }
    }
}
