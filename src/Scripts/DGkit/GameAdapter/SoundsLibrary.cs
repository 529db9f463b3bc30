/*
 * Returns the first non-null assigned clip whose asset name matches exactly, and warns and returns
 * null if none does.
 */
using UnityEngine;

public class SoundsLibrary : MonoBehaviour
{
	public AudioClip[] sounds = new AudioClip[2];

	public AudioClip getSoundByName (string n)
	{
		for (int i=0; i<sounds.Length; i++){
			if (sounds[i] != null && sounds[i].name == n)
				return sounds[i];
		}
		Debug.LogWarning ("sound not found " + n);
		return null;
	}
}
