/*
 * Scene-persistent singleton that plays sounds by name: StartSound finds the first entry in the
 * SoundsList asset with that name, spawns the SoundObject prefab from Resources under the given
 * parent, and hands the entry to the prefab's SoundScript, adding one if absent.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField] private SoundsList _soundList;

    private void Awake()
    {
        // The newest instance wins; the earlier one's object is destroyed.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public SoundScript StartSound(Transform soundParent, string name, bool dontDestroyOnLoad = false)
    {
        foreach (Sound sound in _soundList.sounds)
        {
            if (sound.name == name)
            {
                GameObject newSound = Instantiate(Resources.Load<GameObject>("SoundObject"), soundParent);
                if (dontDestroyOnLoad)
                {
                    DontDestroyOnLoad(newSound);
                }
                newSound.name = name;
                // With a null parent this puts the sound at the world origin.
                newSound.transform.localPosition = Vector3.zero;
                SoundScript soundScript = null;
                if (!newSound.GetComponent<SoundScript>())
                {
                    soundScript = newSound.AddComponent<SoundScript>();
                }
                else
                {
                    soundScript = newSound.GetComponent<SoundScript>();
                }
                soundScript.SetUpSound(sound);
                return soundScript;
            }
        }
        // No entry with that name, so nothing is spawned.
        return null;
    }
}
