/*
 * Plays a level's narration with matching subtitles. On Start it loads sound effects and, from the
 * visual resources XML, the narration clips of the chosen part and theme into themeClips. play(id)
 * then picks the ordered clips of one id, and Update feeds them one at a time to an AudioSource,
 * honouring start and stop times and optional cut segments from visual_manager_sound_cutter. Pause
 * state and volume are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class visual_manager : MonoBehaviour {
    void __I_AM_IOS_LINQ_HACK_FUNC()
    {
        var @__I_AM_IOS_LINQ_HACK_FUNC = new List<int>();
    }


    /*
     * Constants
     */
    private const float lineSize = 0.1f;
    private const int maxSymbols = 40;

    /*
     * variables
     */



    /// <summary>
    /// Number of theme. Theme - chess lesson of level.
    /// </summary>
    [Tooltip("Номер уровня")]
    public string themeNumber;

    /// <summary>
    /// Number of part. Part - series of levels in some place on chess map.
    /// </summary>
    [Tooltip("Номер части")]
    public int partNumber = 1;

    /// <summary>
    /// When set, subtitles sit at bottom centre instead of top centre, unless a description gives
    /// its own position.
    /// </summary>
    public bool textAtBottom;

    /// <summary>
    /// When set, Start loads the clips of every part only to log missing files, then discards them
    /// before loading the current part.
    /// </summary>
    public bool scanAndCheckEntireXML;


    public BubbleFactory bubbleFactory;
    private TextFactory textFactory;
    /// <summary>
    /// This is the single subtitle bubble alive at a time; showSubtitles and removeSubtitles
    /// destroy the previous one before a new one is made.
    /// </summary>
    private GameObject bubble;
    

	public Color textColor = Color.white;
    [Tooltip("Кол-во строк текста")]
    public int linesNumber = 5;

    /// <summary>
    /// Read once in Start from the "subs" preference; when false, no bubble is ever created.
    /// </summary>
    private bool subtitlesEnabled;


	private AudioSource audioComponent;
    private AudioSource audioSourceComponentForSoundEffects;

    /// <summary>
    /// Dictionary of clips with sound effects.
    /// </summary>
    private Dictionary<string, AudioClip> dictionaryOfClipsWithSoundEffects = new Dictionary<string, AudioClip>(); 


    /// <summary>
    /// Shared by all instances. While it is true, Update does nothing and isPlaying always reports
    /// true.
    /// </summary>
    private static bool gamePaused;

    /// <summary>
    /// Permissible volume of sounds.
    /// </summary>
    private static float currentVolume = 1f;


    /// <summary>
    /// It makes game without any sounds.
    /// </summary>
    public static void PauseGameMessage()
    {
        gamePaused = true;
    }


    /// <summary>
    /// It resumes game with last available sounds.
    /// </summary>
    public static void UnpauseGameMessage()
    {
        gamePaused = false;
    }

    /// <summary>
    /// It gives info about current volume.
    /// </summary>
    /// <returns></returns>
    public static float GetCurrentVolume()
    {
        return visual_manager.currentVolume;
    }

    /// <summary>
    /// It sets new volume and saves it into player prefs.
    /// </summary>
    /// <param name="value"> New volume to set. </param>
    /// <returns></returns>
    public static void SetCurrentVolume(float value)
    {
        visual_manager.currentVolume = value;
        // The value is persisted under the "sound" key so Awake can restore it in the next scene.
        PlayerPrefs.SetFloat("sound", value);
    }

    void loadAuidoClipsOfSoundEffects(List<entry_of_description_of_sound_effect> entriesOfDescriptionsOfSoundEffects)
    {
        foreach (var entry in entriesOfDescriptionsOfSoundEffects)
        {
            // Effects are looked up in a sound_effects folder under Resources, using the resource
            // name from the XML.
            var pathToResource = @"sound_effects/" + entry.descriptionOfSoundEffect.resource;
            var clipWithSoundEffect = Resources.Load(pathToResource) as AudioClip;

            if (clipWithSoundEffect != null)
                dictionaryOfClipsWithSoundEffects.Add(entry.id, clipWithSoundEffect);
            else
                print("WARNING!!! Файл звукового эффекта с id = '" + entry.id + "' - не найден, см. путь: '" + pathToResource + "'!");
        }
    }

    /// <summary>
    /// This code runs when the scene is loaded. It applies the sound settings.
    /// </summary>
    void Awake()
    {
        // Reads the saved volume, falling back to the current static value, and writes it straight
        // back.
        SetCurrentVolume(PlayerPrefs.GetFloat("sound", currentVolume));
    }

	// Use this for initialization
	void Start () 
	{
        TextAsset soundEffectsXmlRes = Resources.Load<TextAsset>("XML/sound_effects");
        entries_of_descriptions_of_sound_effects soundEffectsDescriptions = xml_utils.readDescriptionsOfSoundEffects(soundEffectsXmlRes);
        loadAuidoClipsOfSoundEffects(soundEffectsDescriptions.ToList());

        TextAsset xmlRes = Resources.Load<TextAsset>("XML/visual_resources");
        var description_parts = xml_utils.readVisualDescriptions(xmlRes);

        // Anything other than exactly one part with this number stops Start here, before the audio
        // sources and subtitle factories are created.
        if (description_parts.Count(x => x.number == partNumber) != 1)
        {
            Debug.LogError("Part with number "+partNumber +" has not one entry");
            return;
        }

        if (scanAndCheckEntireXML)
        {
            var oldPartnumber = partNumber;
            foreach (var part in description_parts)
            {
                // scanAndAddAuidoClips builds resource paths from partNumber, so it is switched to
                // each part in turn and restored afterwards.
                partNumber = part.number;
                scanAndAddAuidoClips(part.entries.ToList());    

            }
            // The scan only logs missing files; clearing the list here keeps other parts' clips
            // out of play and length.
            themeClips.Clear();
            partNumber = oldPartnumber;


        }


        var entries = description_parts.First(x => x.number == partNumber).entries.ToList();
        // Only entries of this scene's theme are kept, and their clips become the playable set.
        entries.RemoveAll(x => x.theme != themeNumber);

        GameObject go = new GameObject("generic_sound_object");
        go.transform.parent = transform;
        // Both sources sit on one child object that Update moves to the camera each frame. Effects
        // get their own source so they don't cut off narration.
        audioSourceComponentForSoundEffects = go.AddComponent<AudioSource>();
        audioSourceComponentForSoundEffects.spread = 180f; // stereo sound
        audioComponent = go.AddComponent<AudioSource>();
        audioComponent.spread = 180f; // stereo sound

        Font font = Resources.Load("fonts/palai") as Font;

        scanAndAddAuidoClips(entries);

        // Any non-zero "subs" value turns subtitles on.
        subtitlesEnabled = System.Convert.ToBoolean(GamePreferences.GetInt("subs", 0));
        // Factories assigned in the inspector are kept; otherwise the default prefabs are
        // instantiated under this object.
        if (subtitlesEnabled && bubbleFactory == null)
        {
            GameObject bubbleFactoryPrefab = Resources.Load<GameObject>("prefabs/DefaultBubbleFactory");
            bubbleFactory = (Instantiate(bubbleFactoryPrefab) as GameObject).GetComponent<BubbleFactory>();
            bubbleFactory.transform.parent = gameObject.transform;
        }
        if (subtitlesEnabled && textFactory == null)
        {
            GameObject textFactoryPrefab = Resources.Load<GameObject>("prefabs/DefaultTextFactory");
            textFactory = (Instantiate(textFactoryPrefab) as GameObject).GetComponent<TextFactory>();
            textFactory.transform.parent = gameObject.transform;
        }
    }

    /// <summary>
    /// Holds every narration clip loaded in Start, one per description, in XML order.
    /// </summary>
    private List<ClipInfo> themeClips = new List<ClipInfo>();
    private void scanAndAddAuidoClips(List<visual_description_entry> entries)
    {
        foreach (var entry in entries)
        {
            if (entry.descriptions == null)
                continue;


            // order restarts at 0 for each entry and records the description's position, which
            // play uses to sort the clips of one id.
            int i = 0;
            foreach (var descr in entry.descriptions)
            {
                var clip_info = new ClipInfo();
                clip_info.id = entry.id;
                clip_info.order = i++;
                clip_info.text = descr.text;
                clip_info.descriptionEntry = descr;
                // Example: partNumber 2, theme "3" and resource "intro" give
                // sounds/p2_theme3/intro. If that is missing, sounds/p2_theme3/temp/intro and then
                // sounds/common/intro are tried.
                var resourcePath = "sounds/p" + partNumber + "_theme" + entry.theme + "/" + descr.resource;
                var res = Resources.Load(resourcePath);

                if (res == null)
                {
                    Debug.Log("File doesn't exist in root folder: " + descr.resource + "; part: " + partNumber + "; theme: " + entry.theme);

                    var newResourcePath = "sounds/p" + partNumber + "_theme" + entry.theme + "/temp/" + descr.resource;
                    var tempRes = Resources.Load(newResourcePath);

                    if (tempRes == null)
                    {
                        var commonPath = "sounds/common/" + descr.resource;
                        var commonRes = Resources.Load(commonPath);
                        if (commonRes == null)
                        {
                            Debug.Log("ERROR! We forgot to add file: " + descr.resource + "; part: " + partNumber + "; theme: " + entry.theme);
                        }
                        else
                        {
                            Debug.Log("File exists in common folder: " + descr.resource + "; part: " + partNumber + "; theme: " + entry.theme);
                            clip_info.clip = commonRes as AudioClip;
                        }
                    }
                    else
                    {
                        clip_info.clip = tempRes as AudioClip;
                    }
                }
                else
                {
                    clip_info.clip = res as AudioClip;
                }
                // The ClipInfo is added even when no file was found, which leaves its clip null.
                themeClips.Add(clip_info);
            }
        }
    }

    /// <summary>
    /// It plays sound effect using available "idOfSoundEffect".
    /// </summary>
    /// <param name="idOfSoundEffect"> It is id of sound effect. </param>
    /// <param name="volume"> Volume to play sound. </param>
    public void playSoundEffect(string idOfSoundEffect, float volume = 0.25f)
    {
        AudioClip soundEffect;
        dictionaryOfClipsWithSoundEffects.TryGetValue(idOfSoundEffect, out soundEffect);

        if (soundEffect != null)
            audioSourceComponentForSoundEffects.PlayOneShot(soundEffect, (volume > currentVolume)?currentVolume:volume);
        else
            print("WARNING!!! Звуковой эффект с id = '" + idOfSoundEffect + "' не найден среди загруженных звуковых эффектов!");
    }

	/// <summary>
	/// currentOrder -1 marks that no clip sequence is in progress; Update and isPlaying test for
	/// it.
	/// </summary>
	void reset(){
		currentEntry = null;
		currentOrder = -1;
		invokedSoundStartTime = 0;
	}

	public void stop(){
        removeSubtitles();
		reset();
		// With float.MaxValue as the stop time, the playback-time check in Update never fires.
		invokedSoundStopTime = float.MaxValue;

        lastPlayingId = null;

        if (audioComponent == null)
            return;

		if(audioComponent.isPlaying){
  			audioComponent.Stop();
  		}
	}

    private string lastPlayingId;
    private ClipInfo lastPlayingEntry;

    private string defaultText;

	public void play(string id, float startFromTime = 0, float stopAtTime=float.MaxValue){
		// stop clears the previous sequence, its subtitles and its audio before the new one is set
		// up.
		stop();

		// An unknown id gives an empty list, so currentOrder equals the count and the next Update
		// resets without playing anything.
		currentEntry = themeClips.Where(x => x.id == id).ToList();
		currentEntry.Sort ((a, b) => a.order.CompareTo(b.order));
		if(currentEntry.Count < 1){
			Debug.Log("Resource '"+id+"' has no descriptions or not found");
		}

		// do we first sound

		currentOrder = 0;
		invokedSoundStartTime = startFromTime;
		invokedSoundStopTime = stopAtTime;


        int soundCutEntryIndex = visual_manager_sound_cutter.SearchResourceEntryIndex(id);
        // A different cut index restarts from the first segment. The same index keeps
        // currentCutEntry, which Update advances between segments.
        if (rewardCutIndex != soundCutEntryIndex)
        {
            rewardCutIndex = soundCutEntryIndex;
            currentCutEntry = 0;
        }

        if (rewardCutIndex > -1)
        {
            var entry = visual_manager_sound_cutter.cutEntries[rewardCutIndex];
            // The requested window shrinks to the current segment: a start before the segment
            // start moves up to it, and a stop after the segment finish moves down to it.
            if (invokedSoundStartTime < entry.entries[currentCutEntry].start) invokedSoundStartTime = entry.entries[currentCutEntry].start;
            if (invokedSoundStopTime > entry.entries[currentCutEntry].finish) invokedSoundStopTime = entry.entries[currentCutEntry].finish;
        }
        else
        {
            rewardCutIndex = -1;
            currentCutEntry = 0;
        }


        // The start time skips whole clips. Example: clips of 3 s and 4 s with a start of 5 s give
        // currentOrder 1, and the remaining 2 s offset is later applied to that clip.
        float curOrderTime = 0;
        float skippedTime = 0;
		foreach (var clip in currentEntry) {
			curOrderTime += clip.clip.length;
			if(curOrderTime < invokedSoundStartTime){
				currentOrder++;
				skippedTime = curOrderTime;
			}
			if(curOrderTime > invokedSoundStartTime){
				break;
			}
		}
		// What remains is the offset into the first clip to play, which Update applies once.
		invokedSoundStartTime -= skippedTime;

	}

	public bool isPlaying(string id = null){
		// While paused, callers waiting for narration to finish keep waiting.
		if(gamePaused)
		{
			return true;
		}

		if(id == null){
			if(currentEntry == null){ // if we hasn't even initialized currentOrder
				return audioComponent.isPlaying;
			}
			// The sequence counts as playing while clips remain unstarted, even in the frames
			// between clips when the source is idle.
			return audioComponent.isPlaying || currentOrder < currentEntry.Count;
		}
		// With an id, only the clip now on the source counts, and only if it came from that id.
		return audioComponent.isPlaying && lastPlayingId != null && lastPlayingId == id;
	}

	public float length(string id){
        float soundLen = 0;

        float cutResourceLength = visual_manager_sound_cutter.SearchResourceLength(id);

        foreach (var clip in themeClips) 
        {
			if(clip.id == id){
				soundLen+=clip.clip.length;
			}
		}

        // Example: clips of 3 s and 4 s total 7 s. With a cut length of 5 s the result is 5 s;
        // with no positive cut length it stays 7 s.
        return (cutResourceLength > 0) ? Mathf.Min(soundLen, cutResourceLength) : soundLen;
	}

	public void setTextColor(Color color){
	}

    public void setDefaultText(string text = null)
    {
        this.defaultText = text;
    }

    public float playTime() {
        // This is the position inside the current clip, not across the whole sequence, so stop
        // times apply to that clip's own timeline.
        if(audioComponent != null && audioComponent.isPlaying){
			return audioComponent.time;
		}
        return 0;
	}

    public string currentPlayingId()
    {
        return this.lastPlayingId;
    }

    public class ClipInfo
    {
        public string id;
        public int order;
        public string text;
        public AudioClip clip;
        public visual_description descriptionEntry;
    }

    void Update(){
		if(gamePaused)
			return;

		audioComponent.gameObject.transform.position = Camera.main.transform.position;

        if (playTime() > invokedSoundStopTime)
        {
  		    // With a cut entry, the next segment is played by calling play with its bounds; after
  		    // the last segment the cut state is cleared.
  		    if (rewardCutIndex >= 0)
            {
                var entry = visual_manager_sound_cutter.cutEntries[rewardCutIndex];

                ++currentCutEntry;
                if (entry.entries.Length == currentCutEntry)
                {
  		            stop();
                    rewardCutIndex = -1;
                    currentCutEntry = 0;
                }
                else
                {
                    // play calls stop and looks up the cut index again. When it finds the same
                    // index, currentCutEntry keeps the value just advanced here.
                    play(entry.resource, entry.entries[currentCutEntry].start, entry.entries[currentCutEntry].finish);
                }
            }
            else
            {
  		        stop();
            }
            return;
		}
		
		if(currentOrder > -1){
			// A new clip starts only once the source is idle, so the clips of a sequence play back
			// to back.
			if(!audioComponent.isPlaying && currentOrder < currentEntry.Count){
				audioComponent.clip = currentEntry[currentOrder].clip;
                audioComponent.volume = currentVolume;
				audioComponent.Play();
				// The time is set after Play. The offset goes only to the first clip started and
				// is then zeroed.
				audioComponent.time = invokedSoundStartTime;
			    invokedSoundStartTime = 0;

            	lastPlayingId = currentEntry[currentOrder].id;
                lastPlayingEntry = currentEntry[currentOrder];

				showSubtitles(currentEntry[currentOrder].descriptionEntry);
				currentOrder++;
			}else if(currentOrder == currentEntry.Count){
				// Once the last clip has been started, reset sets currentOrder back to -1 while
				// that clip may still be playing. The idle branch below runs after it ends.
				reset();
			}
		}else if(!audioComponent.isPlaying){
			stop();  
		    rewardCutIndex = -1;
		    currentCutEntry = 0;

            if (this.defaultText != null)
            {
                showSubtitles(new visual_description { text = this.defaultText });
            }
		}
	}
	
	void showSubtitles(visual_description description){
		removeSubtitles();

        // A bubble is made only when subtitles are on, a bubble factory is present and the text is
        // non-empty.
        if (subtitlesEnabled && bubbleFactory != null && description.text != null && description.text!=string.Empty){
            SpriteAlignment alignment = textAtBottom ? SpriteAlignment.BottomCenter : SpriteAlignment.TopCenter;
            Vector3 position = getDefaultSubtitlesPosition();
            // The width is 10 unless the description gives maxWidth.
            float textWidth = 10;

            // A description with both x and y places the bubble centred at that point instead of
            // the default top or bottom spot.
            if(description.x != null && description.y != null){
                position = new Vector3(description.x.Value, description.y.Value, -9);
                alignment = SpriteAlignment.Center;
            }

            if(description.maxWidth != null){
                textWidth = description.maxWidth.Value;
            }
            
            var textObj = textFactory.CreateText(description.text, 36, textWidth);

            bubble = bubbleFactory.CreateBubble(position, textObj, alignment);
		}
    }

    Vector3 getDefaultSubtitlesPosition(){
        float y = textAtBottom ? -5.3f : 5.3f;
        // The default spot is 5.3 above or below centre, at z -9.
        return new Vector3(0, y, -9);
    }
	
	void removeSubtitles(){
		if(bubble != null){
			Destroy(bubble);
			bubble = null;
		}
    }

    public ClipInfo GetCurrentClipInfo()
    {
        return this.lastPlayingEntry;
    }


    private void PauseSound(bool turnOffAudio)
    {
        // Sets the listener pause and the shared flag together, so audio and Update freeze as one.
        AudioListener.pause = gamePaused = turnOffAudio;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        PauseSound(pauseStatus);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Losing focus pauses; regaining it resumes.
        PauseSound(!focus);
    }

    /// <summary>
    /// Offset in seconds into the first clip to play.
    /// </summary>
    private float invokedSoundStartTime = 0;
    /// <summary>
    /// Update compares this with the current clip's playback time.
    /// </summary>
    private float invokedSoundStopTime = float.MaxValue;
    private int currentOrder = -1;
    /// <summary>
    /// The sorted clips of the id passed to play; null until play is first called and after each
    /// reset.
    /// </summary>
    private List<ClipInfo> currentEntry;

    /// <summary>
    /// Index into visual_manager_sound_cutter.cutEntries, or -1 when the current id has no cut.
    /// </summary>
    private int rewardCutIndex = -1;
    /// <summary>
    /// Segment index inside that cut entry.
    /// </summary>
    private int currentCutEntry = 0;
}
