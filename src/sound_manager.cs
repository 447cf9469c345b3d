using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class sound_manager
{
    #region private members 	
    /// <summary> 	
    /// Reference to the audioSource that will play any clips sent to the sound manager 	 
    /// </summary> 	
    private AudioSource source;

    /// <summary> 	
    /// A list of audioClips that the AudioManager knows about and can play. 	 
    /// </summary> 	
    private List<AudioClipInfo> soundFiles = new List<AudioClipInfo>();
    #endregion

    /// <summary>
    /// Adds a new AudioSource to the parent on every construction, so each instance owns its own
    /// source and volume.
    /// </summary>
    public sound_manager(int theme, GameObject parent, float soundVolume = 1.0f) {
        this.source = parent.AddComponent<AudioSource>();
        this.source.volume = soundVolume;
        
        // Clips are loaded once here; sounds added to the theme folder later are not seen by this
        // instance.
        scan(theme);
    }

    #region private methods
    /// <summary> 	
    /// A class to hold references to AudioClips that can then be played with their resource names.  	 
    /// </summary> 	
    private class AudioClipInfo
    {
        public string resource;
        public AudioClip clip;
    }

    /// <summary> 	
    /// Scan the 'sounds' folder for any sounds and make them available for playing.  	
    /// </summary> 	
    private void scan(int themeNumber)
    {
        // Find Sounds in the theme Resource folder and construct a collection of AudioClips to choose from 		
        var folderSounds = Resources.LoadAll ("sounds/" + themeNumber);

        // LoadAll returns every asset in the folder; a non-audio asset still gets an entry, with a
        // null clip.
        foreach (var sound in folderSounds) {
            var newAudioClip = new AudioClipInfo ();
            newAudioClip.resource = sound.name;
            newAudioClip.clip = sound as AudioClip;
            soundFiles.Add (newAudioClip);
        }   
    }

    #endregion
    #region public methods

    /// <summary> 	
    /// Play the sound based upon the filename. This is case sensitive! 	
    /// </summary> 	
    /// <param name="resourceName">the file name that you want to play</param>
    public void play(string resourceName)
	{
		// Exact, case-sensitive match on asset name; if two assets share a name, the first one
		// loaded wins.
		var a = soundFiles.Where(x => x.resource == resourceName).FirstOrDefault();
		if (a != null) {
			// Assigning a new clip replaces whatever this source was playing, so only one sound
			// plays at a time per instance.
			source.clip = a.clip;
			source.Play ();
		} else {
			// A missing name is only logged, never thrown, so a misspelled name fails silently in
			// play.
			Debug.Log ("Sound: '" + resourceName + "' not found");
		}
	}

	/// <summary> 	
	/// Stops all the sounds from being played by this sound manager instance. 	
	/// </summary> 	
	public void stop()
	{
		if (isPlaying ()) {
			source.Stop ();
		}
	}

	/// <summary> 	
	/// Gets the length of the audioClip based upon a resource name 	
	/// </summary> 	
	/// <param name="resourceName">the sound's resource name</param>
	/// <returns>the length of sound if found, 0 otherwise</returns>
	public float length(string resourceName)
	{
		var a = soundFiles.Where(x => x.resource == resourceName).FirstOrDefault();
		if (a != null) {
			// Throws if the matching asset was not an AudioClip, because its clip is null.
			return a.clip.length;
		} else {
			Debug.Log ("Sound: '" + resourceName + "' not found");
			// Zero is also what callers see for an unknown name, so it cannot be told apart from
			// an empty clip.
			return 0.0f;
		}
	}

	/// <summary> 	
	/// Determines if the AudioSource (the 'source' variable) is still playing a sound 	
	/// </summary> 	
	/// <returns>Returns true if a sound is still playing, false otherwise</returns>
	public bool isPlaying()
	{
		return source.isPlaying;
	}
	#endregion
}
