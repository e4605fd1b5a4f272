/*
 * Fades a black screen panel in, then loads the requested scene asynchronously and watches the
 * load from Update. GoToGame and GoToMenu set state and the target scene name, then start
 * DarkingScreen, which calls GoToScene once the panel is opaque. GoToScene sets loading and stores
 * the operation that Update polls. When the load finishes, the Game scene gets TabContinue, which
 * hides the black screen, while any other scene only has state cleared.
 */
using UnityEngine;
using System.Collections;

public class SceneTransition : MonoBehaviour
{
    private static SceneTransition _ins;
    public static SceneTransition ins
    {
        get { if(_ins==null) _ins = FindObjectOfType<SceneTransition>(); return _ins; }
    }

    public GameObject blackScreen;
    public UIPanel blackScreenPanel;
    public GameObject loadingGui;
    public GameObject loadedGui;
    public GameObject posterGui;
    public GameObject[] gameHints;

    [HideInInspector]
    public bool state = false;
    private AsyncOperation sceneOperation;
    private bool loading;
    private string loadScene = "Menu";

    void Awake()
    {
        // The object outlives the scene change it starts, so the fade coroutine and the polling in
        // Update keep running.
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if(loading)
        {
            if(sceneOperation.isDone)
            {
                loading = false;

                loadingGui.SetActive(false);

                if(Application.loadedLevelName=="Game")
                    TabContinue();
                else
                    state = false;
            }
        }
    }

    public void GoToGame()
    {
        state = true;
        loadScene = "Game";
        StartCoroutine(DarkingScreen());
    }

    public void GoToMenu()
    {
        state = true;
        loadScene = "Menu";
        StartCoroutine(DarkingScreen());
    }

    private void GoToScene()
    {
        loading = true;
        sceneOperation = Application.LoadLevelAsync(loadScene);
    }

    public void TabContinue()
    {
        state = false;
        blackScreen.SetActive(false);
    }

    private IEnumerator DarkingScreen()
    {
        while(blackScreenPanel.alpha < 1f)
        {
            yield return new WaitForEndOfFrame();
            // Alpha rises three units per second, so a fade from 0 takes about a third of a
            // second.
            blackScreenPanel.alpha += Time.deltaTime*3;
        }
        blackScreenPanel.alpha = 1f;

        yield return new WaitForEndOfFrame();

        GoToScene();
    }
}
