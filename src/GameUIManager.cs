/*
 * Drives the in-level HUD and menus. A single shared instance receives the coverage percent,
 * remaining time and mouse colours from gameplay code and writes them into text and image fields.
 * Escape or Tab toggles a pause that freezes Time.timeScale and shows the pause menu. The end menu
 * turns its texts green and shows the next-level button once the level reaches 100 percent. Every
 * scene-changing method resets the time scale to 1 first, since Pause leaves it at 0 and that
 * value carries over into the next scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour
{
    public static GameUIManager instance;

    public bool isPaused;


    public TMP_Text percentageText;
    public GameObject pauseMenu;

    public TMP_Text timerLeftText;

    public GameObject endMenu;
    public GameObject endMenuNextLevelBtn;
    public TMP_Text endTimeLeftText;
    public TMP_Text endPercentText;
    public Color green;
    public TMP_Text endTitle;

    public Image mouseL;
    public Image mouseR;

    public GameObject nextLevelBtn;
    public bool isLastLevel;

    private void Awake()
    {
        // The first instance to wake keeps the static reference; any later copy destroys its whole
        // GameObject.
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab)) {
            // Toggling only happens at full speed or during this pause, so Escape and Tab do
            // nothing when the time scale has been lowered without calling Pause.
            if (Time.timeScale > 0.99f || isPaused) {
                if (!isPaused) {
                    Pause();
                }
                else {
                    Resume();
                }
            }
        }
    }

    public void showEndMenu(int percent, float seconds)
    {
        endMenu.SetActive(true);
        endPercentText.text = percent.ToString();
        endTimeLeftText.text = convertSecondsToText(seconds);
        if (!LevelManager.instance.shouldCountTime) {
            endTimeLeftText.gameObject.SetActive(false);
        }
        // Below 100 the colours, the title and the next-level button are left unchanged.
        if (percent >= 100) {
            endPercentText.color = green;
            endTimeLeftText.color = green;
            endTitle.text = "Success";
            endTitle.color = green;
            endMenuNextLevelBtn.SetActive(true);
        }
        if (isLastLevel) {
            nextLevelBtn.SetActive(false);
        }
    }

    public void setTimerLeft(float seconds)
    {
        timerLeftText.text = convertSecondsToText(seconds);
    }

    public string convertSecondsToText(float seconds)
    {
        int roundSeconds = Mathf.RoundToInt(seconds);
        // Splits the rounded seconds into four digits; for example 125.4 rounds to 125, which
        // gives 0, 2, 0 and 5, so the result is 02:05.
        int minuteTens = roundSeconds / 600;

        int remaining = roundSeconds - minuteTens * 600;
        int minuteUnits = remaining / 60;

        remaining = roundSeconds - minuteTens * 600 - minuteUnits * 60;
        int secondTens = remaining / 10;


        int secondUnits = roundSeconds - minuteTens * 600 - minuteUnits * 60 - secondTens * 10;

        return minuteTens.ToString() + minuteUnits.ToString() + ":" + secondTens.ToString() + secondUnits.ToString();
    }

    public void setPercentageUI(int percent)
    {
        percentageText.text = "Correctly: " + percent.ToString();
    }

    public void Resume()
    {
        isPaused = false;
        Time.timeScale = 1f;
        pauseMenu.SetActive(false);
    }

    public void Pause()
    {
        isPaused = true;
        AudioManager.instance.StopSound("spray");
        AudioManager.instance.StopSound("running1");
        Time.timeScale = 0;
        pauseMenu.SetActive(true);
    }

    public void nextLevel()
    {
        Time.timeScale = 1;
        GameManager.instance.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void loadMenu()
    {
        Time.timeScale = 1;
        GameManager.instance.LoadScene(0);
    }

    public void restartLevel()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void setMouseColors(Color cL, Color cR)
    {
        mouseL.color = cL;
        mouseR.color = cR;
    }
}
