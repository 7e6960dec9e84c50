/*
 * Fills the TMP_Text on its own object once, when the scene starts, choosing the message from
 * shared game state. Custom-parameter levels get a power-up hint. Level 2 gets a tip while the
 * stored rating for it is below 1. Every other level gets the next quote in a rotation kept in the
 * static ScreenManager.quoteCount, so the position carries over from one run to the next.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class Quotes : MonoBehaviour {


	private TMP_Text Quote1;  


	void Start () {

		// Requires a TMP_Text component on this same GameObject; every branch below writes to it.
		Quote1 = GetComponent<TMP_Text>();

		//set quote text fields depending on what type of level it is. 

		if (GameControl.control.customParameterFlag)
		{
			// Only levels 6 and 11 have their own power-up text; any other custom level shows the
			// general hint.
			if ( GameControl.control.currentLevel == 6 ) {
				Quote1.text = "AUTO-FORK:\nTap and HOLD to shoot forks faster than ever!";
			} else if (GameControl.control.currentLevel == 11 ) {
				Quote1.text = "CLUSTER LETTUCE:\nLettuce... that explodes into smaller lettuce!";
			} else {
				Quote1.text = "Some power ups are hidden within the level...\nOthers can be seen during the daily challenges";
			}
		}
		else
		{

			// This tip replaces the rotating quote without advancing quoteCount, so the same quote
			// is still due the next time this runs.
			if (GameControl.control.currentLevel == 2 && GameControl.control.CurrentSessionData[2].Rating < 1) {

				Quote1.text = "Breaking things in the kitchen is both possible and rewarded!";

			} else {

				// quoteCount selects one of 21 quotes. A value outside 1 to 21 matches no case,
				// leaves the text already on the component, and is still incremented below.
				switch (ScreenManager.quoteCount) 
				{

				case 1: 
					Quote1.text = "<i>Knowledge is knowing that a tomato is a fruit,\nwisdom is not putting it in a fruit salad.</i>\nMiles Kington";
					break;
				case 2: 
					Quote1.text = "<i>A cat has nine lives, as the onion seven skins.</i>\nGerman Proverb";
					break;
				case 3: 
					Quote1.text = "<i>He who plants the lettuce doesn't always eat the salad.</i>\nSpanish Proverb";
					break;
				case 4: 
					Quote1.text = "<i>The mouth that eats pepper is the one that the pepper influences.</i>\nNigerian Proverb";
					break;
				case 5: 
					Quote1.text = "<i>A cabin with plenty of food is better than a hungry castle.</i>\nIrish Proverb";
					break;
				case 6: 
					Quote1.text = "<i>A dream of eggplants on New Year's Day will bring good fortune.</i>\nJapanese Proverb";
					break;
				case 7: 
					Quote1.text = "<i>Too many cooks spoil the broth.</i>\nEnglish Proverb";
					break;
				case 8: 
					Quote1.text = "<i>Cauliflower is nothing but cabbage with a college education.</i>\nMark Twain";
					break;
				case 9: 
					Quote1.text = "<i>The most dangerous food is a wedding cake.</i>\nAmerican Proverb";
					break;
				case 10: 
					Quote1.text = "<i>Never eat in a restaurant where the chef is thin.</i>\nChinese Proverb";
					break;
				case 11: 
					Quote1.text = "<i>An onion can make people cry, but there's never been a vegetable that can make people laugh.</i>\nWill Rogers";
					break;
				case 12: 
					Quote1.text = "<i>Everyone's a pacifist between wars. It's like being a vegetarian between meals.</i>\nColman McCarthy";
					break;
				case 13: 
					Quote1.text = "<i>Vegetables are a must on a diet. I suggest carrot cake, zucchini bread, and pumpkin pie.</i>\nJim Davis";
					break;
				case 14: 
					Quote1.text = "<i>One cannot think well, love well, sleep well, if one has not dined well.</i>\nVirginia Woolf";
					break;
				case 15: 
					Quote1.text = "<i>Tell me what you eat, and I will tell you who you are.</i>\nJean Anthelme Brillat-Savarin";
					break;
				case 16: 
					Quote1.text = "<i>You don't need a silver fork to eat good food.</i>\nPaul Prudhomme";
					break;
				case 17: 
					Quote1.text = "<i>The best seasoning for food is hunger; for drink, thirst.</i>\nSocrates";
					break;
				case 18: 
					Quote1.text = "<i>Enough is as good as a feast.</i>\nSir Thomas Malory";
					break;
				case 19: 
					Quote1.text = "<i>Master of silverware, forks a 'specialty', at your service.</i>\nBlue Raja";
					break;
				case 20: 
					Quote1.text = "<i>Stick a fork in me, I'm done.</i>\nAmerican Proverb";
					break;
				case 21: 
					Quote1.text = "<i>Food is an important part of a balanced diet.</i>\nFran Lebowitz";
					// Reset to 0 here so that the increment below brings it to 1, wrapping the
					// rotation as 20, 21, 1, 2.
					ScreenManager.quoteCount = 0;
					break;
				}

				// Advances the shared counter after the quote is chosen; for example, a count of 5
				// shows quote 5 and leaves 6 for next time.
				ScreenManager.quoteCount++;
			}
		}
	}
		
}
