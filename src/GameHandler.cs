/*
 * Holds a singleton that loads the Main scene on top of the current one 14 seconds after starting
 * and destroys tempc; RestartLevel reloads Main.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHandler : MonoBehaviour
{
    public GameObject tempc;
    public static GameHandler Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(LoadMainAfterIntro());
    }


    IEnumerator LoadMainAfterIntro()
    {
        yield return new WaitForSeconds(14);

        SceneManager.LoadScene("Main", LoadSceneMode.Additive);

        Destroy(tempc);
    }

    public void RestartLevel()
    {
        // Fire sets timeScale to 0 at game over; restoring it first lets the reloaded scene run.
        Time.timeScale = 1;
        SceneManager.UnloadScene("Main");

        SceneManager.LoadScene("Main", LoadSceneMode.Additive);
    }
}
