/*
 * Keeps one persistent object that hooks a click sound onto every Button, inactive ones included,
 * when it starts and again whenever the active scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonsSoundManager : MonoBehaviour
{
    private static ButtonsSoundManager Instance;

    private void Awake()
    {   
        // A newer instance replaces the older one and takes over its scene-change subscription.
        if(Instance != null)
        {
            Destroy(Instance.gameObject);
            SceneManager.activeSceneChanged -= Instance.OnSceneChanged;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    private void Start()
    {
        SetButtonsSound();
    }

    private void OnSceneChanged(Scene prevScene, Scene newScene)
    {
        SetButtonsSound();
    }

    private void SetButtonsSound()
    {
        Button[] buttons = FindObjectsOfType<Button>(true);
            foreach (var button in buttons)
            {     
                // Removing first keeps a button from playing the sound twice when it is hooked
                // again.
                button.onClick.RemoveListener(StartButtonSound);
                button.onClick.AddListener(StartButtonSound);
            }
    }
    
    private void StartButtonSound()
    {
        SoundManager.Instance.StartSound(null, "ButtonClick", true);
    }

}
