/*
 * Sets up the main menu. On start it restores normal time, stops all sounds and starts the
 * configured list. Every frame it eases the quit button toward a target position and copies the
 * slider value into the shared volume setting. The play button toggles the level list and moves
 * that target 60 units down or back up, so alternating clicks keep it balanced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public GameObject levelList;
    public GameObject quit;
    bool levelsShowed;
    public Slider volumeSlider;
    public string[] soundsToPlay;

    Vector2 targetQuitPos;
    void Start()
    {
        Time.timeScale = 1;
        AudioManager.instance.stopAllSounds();

        targetQuitPos = quit.transform.localPosition;

        foreach (string sound in soundsToPlay) {
            AudioManager.instance.TryPlaySound(sound, true, true);
        }

    }

    // Update is called once per frame
    void Update()
    {
        quit.transform.localPosition = Vector3.Lerp(quit.transform.localPosition, targetQuitPos, Time.deltaTime * 10);
        GameManager.instance.audioVolume = volumeSlider.value;
    }

    public void OnPlayClick()
    {
        if (!levelsShowed) {
            levelsShowed = true;
            StartCoroutine(showLevels());
            targetQuitPos = new Vector2(targetQuitPos.x, targetQuitPos.y - 60);
        }
        else {
            levelsShowed = false;
            levelList.SetActive(false);
            targetQuitPos = new Vector2(targetQuitPos.x, targetQuitPos.y + 60);
        }
    }

    public void loadLevel(int i)
    {
        GameManager.instance.LoadScene(i);
    }

    public void quitBtn()
    {
        Application.Quit();
    }

    IEnumerator showLevels()
    {
        // Activation waits 0.05 seconds of scaled time, which Start has set back to 1.
        yield return new WaitForSeconds(0.05f);
        levelList.SetActive(true);
    }
}
