/*
 * Editor-created asset holding the Sound entries SoundManager searches by name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewSoundsList", menuName = "Sound/new Sound List")]
public class SoundsList : ScriptableObject
{
    public List<Sound> sounds = new List<Sound>();
}
