/*
 * Keeps one scoreboard that shows the score and steps a star stage from 0 to 3.
 * incrementCurrentScore adds currentScore to fillScore and starts fill repeating every fillSpeed
 * seconds. Each tick adds 100 to tempScore and cancels the repeat once tempScore reaches
 * fillScore. It advances the stage when tempScore passes the current tier's span, alerting the
 * portraits, the border, the effect and the sound. The spans come from levelScoreTierMax, or from
 * the event star scores when eventFlag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreTextUpdate : MonoBehaviour
{
    public bool playLevelUpSound = true;
    public float maxScore = 10000f;
    int maxStage = 3;
    public float fillSpeed = 0.08f;
    public Text scoreText;

    public AudioClip levelUpSound;

    public static ScoreTextUpdate scoreboard;

    public ParticleSystem levelUpFX;

    public float fillScore = 0;
    public int animStage = 0;
    public float tempScore;

    public bool qqKittyMode = false;

    void Awake()
    {
        // Looked up by object name, replacing any scoreText set in the inspector.
        scoreText = GameObject.Find("ScoreText").GetComponent<Text>();

        if (scoreboard == null)
        {
            scoreboard = this;
        }
        else if (scoreboard != this)
        {
            // A second copy removes its whole GameObject.
            Destroy(gameObject);
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        maxScore = GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0];
    }

    public void incrementCurrentScore()
    {
        fillScore += GameControl.control.currentScore;

        scoreText.text = "Score: " + GameControl.control.playerScore;
        // Each call starts another repeating fill; the single CancelInvoke in fill stops all of
        // them.
        InvokeRepeating("fill", 0f, fillSpeed);
    }

    void fill()
    {
        // Each span is the gap between tier scores. For tiers 1000, 2500 and 5000 the spans are
        // 1000, 1500 and 2500.
        switch (animStage)
        {
            case 0:
                maxScore = GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, animStage];
                if (GameControl.control.eventFlag == true)
                {
                    maxScore = GameControl.control.EventSessionData[0].star1;
                }
                break;
            case 1:
                maxScore = GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, animStage] - GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0];
                if (GameControl.control.eventFlag == true)
                {
                    maxScore = GameControl.control.EventSessionData[0].star2 - GameControl.control.EventSessionData[0].star1;
                }
                break;
            case 2:
                maxScore = GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, animStage] - GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1];
                if (GameControl.control.eventFlag == true)
                {
                    maxScore = GameControl.control.EventSessionData[0].star3 - GameControl.control.EventSessionData[0].star2;
                }
                break;
            case 3:
            case 4:
                // After the last star the maximum is 0 and the stage stays at the last.
                maxScore = 0f;
                break;
            default:
                break;
        }

        // At the default fillSpeed of 0.08 seconds this runs 1250 points per second.
        tempScore += 100f;

        if (tempScore >= fillScore)
        {
            CancelInvoke();
        }

        if (tempScore >= maxScore
            && animStage < maxStage)
        {
            animStage += 1;
            ChefPortrait.Instance.Animate(animStage);
            if (qqKittyMode == false)
            {
                ChefPortrait2.Instance.Animate(animStage);
            }
            ScoreBorder.Instance.Animate(animStage);
            levelUpFX.Play();

            if (playLevelUpSound == true)
            {
                SoundControl.control.playSoundFX(levelUpSound, 1);
            }

            if (animStage < maxStage)
            {
                // The span is subtracted so the rest carries into the next tier. For example,
                // fillScore 1300 over a span of 1000 leaves 300, which is written back to
                // currentScore, and tempScore restarts at 0.
                fillScore -= maxScore;
                GameControl.control.currentScore = fillScore;

                tempScore = 0f;
            }
        }
    }
}
