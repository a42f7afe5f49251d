/*
 * Runs one level: it starts the looping music, counts the timer down each frame and ends the level
 * once. The level ends when percent reaches 100 or the counted time runs out, and isRaining
 * switches the rain visuals and sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    public bool shouldCountTime = true;

    [HideInInspector]
    public float secondsLeft;
    public float startSecondsLeft;
    public float percent;
    public bool levelEnded;
    public string backgroundSong;
    public GameObject rain;
    public bool isRaining;
    private void Awake()
    {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Stops whatever the persistent AudioManager was playing before this level's loops start.
        AudioManager.instance.stopAllSounds();
        secondsLeft = startSecondsLeft;
        AudioManager.instance.TryPlaySound(backgroundSong, true, true);
        AudioManager.instance.TryPlaySound("city", true, true);
        if (!shouldCountTime) {
            GameUIManager.instance.timerLeftText.gameObject.SetActive(false);
        }
    }

    private void endLevel()
    {
        levelEnded = true;
        GameUIManager.instance.showEndMenu((int)percent, secondsLeft);
        // A zero time scale makes Time.deltaTime zero, so secondsLeft freezes on the end screen.
        Time.timeScale = 0;
        AudioManager.instance.stopAllSounds();
        AudioManager.instance.TryPlaySound("eroika", true, true);
    }


    void Update()
    {
        // The clock also runs when shouldCountTime is false; then only percent can end the level.
        secondsLeft -= Time.deltaTime;
        GameUIManager.instance.setTimerLeft(secondsLeft);
        if (percent >= 100 || (secondsLeft <= 0.1f && shouldCountTime)) {
            // Limits endLevel to one call, because the condition stays true on later frames.
            if (!levelEnded) {
                endLevel();
            }
        }

        if (isRaining) {
            rain.SetActive(true);
            // The sound is not forced, so the every-frame call leaves the running rain loop alone.
            AudioManager.instance.TryPlaySound("rain1", true);
        }
        else {
            rain.SetActive(false);
            AudioManager.instance.StopSound("rain1");
        }
    }

    public void LoadScene(int i)
    {
        SceneManager.LoadScene(i);
    }
}
