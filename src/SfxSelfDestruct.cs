/*
 * Destroys its own object once its AudioSource stops playing, so spawned one-shot sounds remove
 * themselves.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SfxSelfDestruct : MonoBehaviour 
{
    AudioSource _source;

	void Start() 
	{
		_source = GetComponent<AudioSource>();
	}

	void Update() 
	{
		if (_source.isPlaying)
		{
		    return;
		}

	    Destroy(gameObject);
	}
}
