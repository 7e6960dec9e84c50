/*
 * On Start, fills the attached TMP text with either the player's hit count plus " Hits" or a
 * random entry of text, and, when LifeInSeconds is positive, destroys the parent object after that
 * many seconds.
 */
using UnityEngine;
using TMPro;

public class TextShadow : MonoBehaviour {
	public float LifeInSeconds;
	private TMP_Text tmp_text;
	public string[] text;
	public bool readfromSource;
	
	// Use this for initialization
	private void Start () {
		// The int overload excludes the upper bound, so the index runs from 0 to text.Length - 1.
		int textIndex = Random.Range(0,text.Length);
		tmp_text = GetComponent<TMP_Text>();
		if (readfromSource) {
			tmp_text.text = GameControl.control.playerHits + " Hits";
		} else 
		{
			tmp_text.text = text[textIndex];	
		}
		if (LifeInSeconds>0)
		{
			Invoke("DestructObject",LifeInSeconds);	
		}
	}
		
	void DestructObject()
	{
		Destroy(this.transform.parent.gameObject);
	}
}
