/*
 * Bootstraps the game and shows a fading loading screen until the main menu is ready. Awake stores
 * the singleton, keeps this object and the fade UI alive across scene loads, pre-initializes
 * platform managers in builds, and starts LoadMainMenu. That coroutine runs GameManager's async
 * setup, fades the loading UI in, then loads the MainMenu addressable scene without activating it
 * and writes localized progress text every frame. When the load completes, ActivateMainMenuScene
 * activates the scene. An InitComplete component in that scene then calls OnMainMenuLoadComplete,
 * which fades out and destroys the fade UI and this object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using I2.Loc;

public class Init : MonoBehaviour
{
    private static Init m_instance;

    [SerializeField]
    private float m_fadeTime = 0.5f;

    [SerializeField]
    private Text m_loadingText;

    [SerializeField]
    private GameObject m_loadingUI;

    [SerializeField]
    private GameObject m_fadeUI;

    private bool m_fadeComplete;

    public static Init Instance
    {
        get { return m_instance; }
    }

    public void Awake()
    {
        // Store singleton.
        m_instance = this;

        // Set fade ui to dont destory on load
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(m_fadeUI);

        InitializePlatform();

        // Load the main menu!
        StartCoroutine(LoadMainMenu());
    }

    private void InitializePlatform()
    {
        // In the editor the platform managers are not pre-initialized here.
        if (!Application.isEditor)
        {
            Debug.Log("PreInitializing platform managers");
            PlatformEventManager.Instance.PreInitialize();
            PlatformTextManager.Instance.PreInitialize();
            PlatformUserManager.Instance.PreInitialize();
            PlatformMultiplayerManager.Instance.PreInitialize();
            PlatformAchievementManager.Instance.PreInitialize();
            PlatformChatManager.Instance.PreInitialize();
            PlatformStorageManager.Instance.PreInitialize();
        }
    }

    private IEnumerator LoadMainMenu()
    {
        Debug.Log(string.Format("Begin Loading Main Menu {0}", Time.time));

        yield return null;

        // GameManager setup finishes before the fade or scene load begins, and it can write to the
        // loading text meanwhile.
        yield return StartCoroutine(GameManager.OnRuntimeMethodLoadAsync(m_loadingText));

        yield return null;

        // Wait for the fade in to be complete.
        yield return StartCoroutine(Fade(1f));

        // Load the main menu in the background.
        AsyncOperationHandle<SceneInstance> asyncLoad = Addressables.LoadSceneAsync("MainMenu", UnityEngine.SceneManagement.LoadSceneMode.Single, false, 100);
        asyncLoad.Completed += ActivateMainMenuScene;

        // The translations are fetched once, before the loop, rather than on every frame.
        string loadingStr = LocalizationManager.GetTranslation("Loading");
        string mainMenuStr = LocalizationManager.GetTranslation("Main Menu");

        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.IsDone)
        {
            var progress = asyncLoad.PercentComplete;
            // The cast truncates, so 0.456 becomes 45, not 46.
            var progressPercent = (int)(progress * 100f);
            m_loadingText.text = string.Format("{0} {1} ... {2}%", loadingStr, mainMenuStr, progressPercent);
            // The loop only refreshes the text; activation happens in the Completed callback, not
            // after this loop.
            yield return new WaitForEndOfFrame();
        }
    }

    private void ActivateMainMenuScene(AsyncOperationHandle<SceneInstance> asyncHandle)
    {
        // Activation makes the main menu live, which lets its InitComplete call back into
        // OnMainMenuLoadComplete.
        asyncHandle.Result.ActivateAsync();
    }

    public void OnMainMenuLoadComplete()
    {
        Debug.Log(string.Format("Finish Loading Main Menu {0}", Time.time));

        StartCoroutine(MainMenuLoadComplete());
    }

    private IEnumerator MainMenuLoadComplete()
    {
        // Add a small buffer to let the main menu settle.
        yield return new WaitForSeconds(0.5f);

        // Fade the loading screen out.
        yield return StartCoroutine(Fade(0f));

        // Wait the same time that we created the fade over.
        yield return new WaitForSeconds(m_fadeTime);

        // Unload this scene.
        Destroy(m_fadeUI.gameObject);
        // After this, Init.Instance compares equal to null under Unity's destroyed-object check,
        // so later InitComplete calls are skipped.
        Destroy(gameObject);
    }

    private IEnumerator Fade(float alphaTarget)
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);

        // Tweens the CanvasGroup alpha toward the target over m_fadeTime; OnFadeComplete raises
        // the flag polled below.
        LeanTween.alphaCanvas(m_fadeUI.GetComponent<CanvasGroup>(), alphaTarget, m_fadeTime).setOnComplete(OnFadeComplete);

        // Polls every 0.1 s with one reused wait object, so the end of the fade is noticed up to
        // 0.1 s late.
        while (!m_fadeComplete)
        {
            yield return wait;
        }
    }

    private void OnFadeComplete()
    {
        m_fadeComplete = true;
    }
}
