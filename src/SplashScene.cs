/*
 * Startup scene: sets a 60 fps target and keeps the screen awake, then after 0.1 seconds creates
 * the game data object kept across scenes, initializes tracking, preloads a video ad and loads the
 * Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public GameObject gameData;

    void Start()
    {
        SetDesignContentScale();

        // Invoke finds GoLoading by name, so renaming the method stops the transition.
        Invoke("GoLoading", 0.1f);
    }

    private void GoLoading()
    {
        DontDestroyOnLoad(Instantiate(gameData, Vector3.zero, Quaternion.identity));

        TrackingManager.GetInstance().GameInit();

        AdManager.GetInstance().LoadVideo();

        SceneManager.LoadScene("Loading");
    }

    int scaleWidth;
    int scaleHeight;

    public void SetDesignContentScale()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        int curWidth = Screen.width;
        int curHeight = Screen.height;

        int WIDTH = 720;
        int HEIGHT = 1280;

        if(curWidth > WIDTH)
        {
        }
    }
}
