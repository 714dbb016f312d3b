/*
 * Plays pooled sound effects and one streamed background music track. CreateAudioInfo fills a
 * rented AudioInof with a cached object, a template clone or a freshly loaded asset, or with an
 * empty placeholder that OnLoadGameObjectComplete swaps out once loading finishes.
 * GiveBackAudioInfo schedules each release, and Update counts those down, parks finished objects
 * in the cache pool, destroys one queued object per call and steps the music. Music is downloaded
 * with WWW on scene-load events. The old track fades out before the next one loads, and the new
 * one fades in. Volumes are read from and saved to the T3.AUDIO and T3.MUSIC settings.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;


/// <summary>
/// Holds all shared audio state. Its constructor runs Init, so the event handlers, the mounter
/// object and the pools exist as soon as the singleton is created.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Pooled handle for one sound. It wraps the GameObject passed to Cast, takes its AudioSource
	/// in CreateAudio and remembers the play request, so a request made while the real object is
	/// still loading can be replayed later.
	/// </summary>
	public class AudioInof : Instance
	{
		public float StartDate = 0.0f;			
		private AudioSource mAudioSource = null;
		/// <summary>
		/// Seconds the sound lasts, filled by CreateAudio. GiveBackAudioInfo adds it to Delay to
		/// time the release.
		/// </summary>
		public float Duration = 0.0f;	
		/// <summary>
		/// True while the wrapped object is an empty placeholder with no AudioSource, waiting for
		/// an asset load.
		/// </summary>
		private bool mIsUsingFakeObject = false;
		/// <summary>
		/// Set by PlayAudio and cleared by StopAudio even without an AudioSource, so
		/// OnLoadGameObjectComplete knows whether to start the sound it swaps in.
		/// </summary>
		private bool mIsPlaying = false;
		private bool mLoop = false;
		private string mName;
		private float mDelay = 0;
		private float mAudioVolume = 1;

		// AudioInof pool interface
		public AudioInof()
		{
			// Clear runs here and in Reset, so every rented info starts with an empty name, no
			// source and full volume.
			Clear ();
		}
		public string Name {
			set {
		        mName = value;
		    }
		    get {
		        return mName;
		    }
		}
		public bool UsingFakeGameObject {
			set 
			{
		        mIsUsingFakeObject = value;
		    }
		    get 
			{
		        return mIsUsingFakeObject;
		    }
		}
		public bool Loop 
		{
			get { return mLoop;}
		}
		public float Delay
		{
			get { return mDelay;}
		}
		public float AudioVolume
		{
			set
			{
				// Clamped to 0..1 before storing, so 1.4 becomes 1 and -0.2 becomes 0. The value
				// is applied to the live source, and PlayAudio applies it again on every start.
				float vol = value;
				if( vol < 0)
				{
					vol = 0;
				}
				if( vol > 1)
				{
					vol = 1;
				}
				mAudioVolume = vol;
				if(mAudioSource != null)
				{
					mAudioSource.volume = mAudioVolume;
				}
			}
			get
			{
				return mAudioVolume;
			}
		}
		public override void Reset ()
		{
			
			Clear ();						
		}
		public void Clear()
		{
			Name = string.Empty;			
			Duration = 0;
			StartDate = 0;
			mAudioSource = null;	
			mIsPlaying = false;		
			mIsUsingFakeObject = false;
			mLoop = false;
			mDelay = 0;
			mAudioVolume = 1;
		}

		public void StopAudio()
		{
			// Clearing the flag first means a later load completion will not start this sound.
			mIsPlaying = false;
			if( mAudioSource != null)
			{
				mAudioSource.Stop();
			}
		}
		public void PlayAudio( bool isLoop = false, float delay = 0)
		{
			// Loop and delay are stored before the null check, so a placeholder info can repeat
			// the same call once its real object arrives. A delay above zero uses PlayDelayed; for
			// example, 0.5 starts the sound half a second later.
			mIsPlaying = true;
			mLoop = isLoop;
			mDelay = delay;
			if( mAudioSource != null)
			{
				if( isLoop)
				{
					mAudioSource.loop = true;
				}else
				{
					mAudioSource.loop = false;
				}
				mAudioSource.volume = mAudioVolume;
				if( delay <= 0)
				{
					mAudioSource.Play();
				}
				else
				{
					mAudioSource.PlayDelayed( delay);
				}
			}
		}
		public bool IsPlaying()
		{
			return mIsPlaying;
		}
		// build relationship from data to audio settup
		public void CreateAudio()
		{
			// Duration comes from the clip when the source has one. Otherwise a real object resets
			// a nonzero Duration to 0. A placeholder keeps any nonzero Duration, or gets 5 seconds
			// when it is 0, so a placeholder scheduled with DefaultLifeTime lives about 5.1
			// seconds.
			if ( InstanceObject != null) {			
				mAudioSource = InstanceObject.audio;
				InstanceObject.SetActive(true);
				if( mAudioSource != null && mAudioSource.clip != null)
				{
					Duration = mAudioSource.clip.length;
				}
				else if( Duration != 0 && !mIsUsingFakeObject)
				{
					Duration = 0;
				}
				else if( Duration == 0)
				{
					if( mIsUsingFakeObject)
					{
						Duration = 5f;				// if use template gameobject currently, Duration is set as 5s every time, avoiding Duration is set as 0 for the first time when mIsUsingFakeObject is true
					}else
					{
						Duration = 0;
					}
				}
			}
		}
		public override void Cast (GameObject go, bool destroyOldObject = true)
		{
			// Besides the base Cast, the object is marked DontDestroyOnLoad, so a sound that is
			// playing survives scene loads.
			base.Cast (go, destroyOldObject);

			// make the GameObject as root in scene.
			GameObject.DontDestroyOnLoad(go);
		}
		public override GameObject UnCast ()
		{
			return base.UnCast ();
		}
		public void Follow( Transform parent, Vector3 position)
		{		
			// The localPosition reset is overwritten by the world position. The object therefore
			// ends at the given world point and moves with the parent afterwards.
			if( InstanceObject != null)
			{
				InstanceObject.transform.parent = parent;
				InstanceObject.transform.localPosition = Vector3.zero;
				InstanceObject.transform.position = position;
			}
		}
		public void Follow( Transform parent)
		{		
			if( InstanceObject != null)
			{
				InstanceObject.transform.parent = parent;
				InstanceObject.transform.localPosition = Vector3.zero;
			}
		}
		public void UnFollow( bool keepPos = true)
		{		
			// With keepPos false, the detached object is moved to the world origin; otherwise it
			// stays where it was.
			if( InstanceObject != null)
			{
				InstanceObject.transform.parent = null;
				if( !keepPos)
				{
					InstanceObject.transform.position = Vector3.zero;
				}
			}
		}
		public void OnLoadGameObjectComplete(AssetEx assetSO)
		{
			// Load callback that CreateAudioInfo registers when an info had to start with a
			// placeholder. It does nothing while audio is paused, once the info already holds a
			// real object, or when the load failed. It destroys a loaded object that has no
			// AudioSource.
			bool isPause = Singleton<AudioManager>.GetInstance().IsAudioPause();
			if( isPause)
			{
				return;
			}
		    if(!mIsUsingFakeObject)			
			{
				return;
			}
			
			if( assetSO == null || !string.IsNullOrEmpty( assetSO.error))
			{				
				return;
			}


			GameObject cloneGo = (GameObject)assetSO.Instantiate() as GameObject;
			if( cloneGo == null)
			{	
				return;
			}
			if( cloneGo.audio == null)
			{
				GameObject.Destroy( cloneGo);
				return;
			}

			if( Singleton<AudioManager>.GetInstance().CheckInfoStatus( this))		// if this Audio info is in pool, recache this GameObject for reusing
			{
				if( !Singleton<AudioManager>.GetInstance().AddAudioCache( cloneGo))
				{
					GameObject.Destroy( cloneGo);
				}
			}else																	// else, free old GameObject and apply this instance to Info
			{
				// The placeholder is swapped out and destroyed, and CreateAudio reads the new clip
				// length. A PlayAudio issued earlier is then repeated with its stored loop and
				// delay.
				GameObject oldGo = ReplaceInstanceObject( cloneGo);
				GameObject.DontDestroyOnLoad( cloneGo);
				if( oldGo != null)
				{
					GameObject.Destroy( oldGo);
				}
				
				CreateAudio();	
				
				mIsUsingFakeObject = false;
							
				if( mIsPlaying)
				{
					PlayAudio( mLoop, mDelay);
				}
			}
		}
	}
	/// <summary>
	/// Pending release of one AudioInof. Update subtracts frame time from RemainTime and releases
	/// the info once the value reaches zero or below.
	/// </summary>
	public class Audio2Remove : IPooledObjSupporter
	{
		public AudioInof Instance;
		public float RemainTime = 0;

		public Audio2Remove()
		{			
		}
		public void Reset()
		{
			Instance = null;
			RemainTime = 0;
		}
	}
	/// <summary>
	/// State of the scene music loader. NeedInit makes the next Update load music for the current
	/// map. Empty means no music path was found or the track was unloaded. ResourceReady waits for
	/// the streamed clip, and Playing restarts the track whenever it stops.
	/// </summary>
	enum TSceneAudioStatus
	{
		NeedInit = 0,
		Empty ,
		Loading,
		ResourceReady,
		Playing,
		UnKnown,
	}

	/// <summary>
	/// Maps each sound name to an asset bundle path, read from Audio.config by LoadConfPath.
	/// </summary>
	Dictionary< string, string> ResourcePathMap = new Dictionary<string, string>();
	/// <summary>
	/// Maps each music name to a streaming path, read from music.config.
	/// </summary>
	Dictionary< string, string> MusicPathmMap = new Dictionary<string, string>();

	/// <summary>
	/// Inactive template objects keyed by their name, which CloneFromTemplate instantiates.
	/// </summary>
	Dictionary<string, GameObject> AudioTempleteMap = new Dictionary<string, GameObject>();
	Vector3 tempVect3 = Vector3.zero;

	/// <summary>
	/// Parked, inactive sound objects keyed by sound name. They are reused before any template is
	/// cloned.
	/// </summary>
	private ObjectCachePool audioCachePool = null;
	private ObjectCachePool.CacheReleaser audioReleaser = null;
	private Transform audioMounter = null;

	List<string> mHighRightKey = new List<string>();	// clear when switch scene, but won't delete template gameObject
	List<string> mLowRightKey = new List<string>();		// clear when leave game

	/// <summary>
	/// Objects waiting to be destroyed. PushAudioToDestroy skips duplicates, Update destroys one
	/// per call and ClearAllCache destroys them all.
	/// </summary>
	List<GameObject> mAudioToDestroy = new List<GameObject>();	

	private AudioSource mSceneAudioSource = null;
	/// <summary>
	/// The single sound started by PlayAudioSimple; each new call releases the previous one.
	/// </summary>
	private AudioInof mUIAudio = null;

	/// <summary>
	/// Streamed clip from the WWW download. It is held until isReadyToPlay and then moved to the
	/// music source.
	/// </summary>
	private AudioClip mLoadingClip = null;
	private TSceneAudioStatus mSceneAudioStatus;    
	private WWW mSceneAudioWWW = null;
    /// <summary>
    /// Target music volume at which fade-ins stop; the source volume itself moves during fades.
    /// </summary>
    private float mfSceneVolume = 0f;
	/// <summary>
	/// Volume change per second of the current fade, computed so that a fade takes DefaultStayTime
	/// seconds.
	/// </summary>
	private float mfVolumeSpeed = 0f;

    /// <summary>
    /// Fade flags. mbAutoStart fades the music in and mbAutoStop fades it out. mbAutoLoad with
    /// muAutoLoadMapId holds back loading the next map's music until the fade-out ends.
    /// </summary>
    private bool mbAutoStart = false;
    private bool mbAutoLoad = false;
    private bool mbAutoStop = false;
    private ushort muAutoLoadMapId = 0;

	/// <summary>
	/// Passing DefaultLifeTime to GiveBackAudioInfo releases the info after its Duration plus Delay
	/// plus 0.1 seconds.
	/// </summary>
	public const float DefaultLifeTime = -1f;
	public const float LoopLifeTime = -2f;
	public const float DefaultUILifeTime = 1f;

	/// <summary>
	/// Weights passed to AddWeightKey. Only the bits under AudioTypeWeightFilter pick the list, so
	/// a weight whose low 16 bits are 0 goes to the high right list and any other goes to the low
	/// right list.
	/// </summary>
	public const int DefaultAudioWeight = 10;
	public const int PlayerAudioWeight = 1;
	public const int UserAudioWeight = 0;
	public const int NpcAudioWeight = 3;
	const int AudioTypeWeightFilter = 0xffff;		// use low 16 bit as Type

	public const int HightRightWeight = 0xff0000; 	// use high 8 bit as Right, will not be delete when switch scene and apper in GUI
	public const int LowRightWeight = 0x000000;
	const int AudioRightWeightFilter = 0xfff0000; 		// use high 12 bit as Right, including other data

	List<Audio2Remove> AudioToRemoveList = new List<Audio2Remove>();
	/// <summary>
	/// Pools of AudioInof and Audio2Remove objects. Both are returned by hash code, which
	/// CheckInfoStatus also uses.
	/// </summary>
	ObjectPool infoPool = null;
	ObjectPool audio2RemovePool = null;

	/// <summary>
	/// Effect volume in 0..1, copied into each new AudioInof. At 0 or below, IsAudioPause reports
	/// true.
	/// </summary>
	private float mAudioVolume = 1;
	private bool mAudioMustPause = false;
	private bool isInited = false;

	public bool AudioMustPause
	{
		set
		{
			mAudioMustPause = value;
		}
		get
		{
			return mAudioMustPause;
		}
	}
    public AudioManager()
    {
        Init();
    }

	void Init()
	{
		// Registers LoadSceneAudio on the scene-load-end event, using the split-scene variant when
		// split scenes are loaded, and UnLoadSceneAudio on scene-load start. It then builds a
		// persistent AudioMounter root whose Scene Music child carries the one music AudioSource.
		// Objects released by the cache pool reach the destroy queue through
		// ReleaseAudioGameObject.
		if (HardWareQuality.mSplitSceneLoaded)
		{
			RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GELoadSceneEnd2, LoadSceneAudio);
		}
		else
		{
			RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GELoadSceneEnd, LoadSceneAudio);
		}

		RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GELoadSceneStar, UnLoadSceneAudio);

		audioReleaser = new ObjectCachePool.CacheReleaser();
		audioReleaser.RegisterRelease( ReleaseAudioGameObject);
		audioCachePool = new ObjectCachePool( audioReleaser, 32, 256);

		// create mount game object to manage all this audio gameobject
		GameObject mounter = new GameObject( "AudioMounter");
		GameObject.DontDestroyOnLoad( mounter);
		audioMounter = mounter.transform;
		audioMounter.position = Vector3.zero;
		audioMounter.localScale = Vector3.one;
		audioMounter.rotation = Quaternion.identity;

		GameObject musicMounter = new GameObject( "Scene Music");
		musicMounter.transform.parent = audioMounter;
		musicMounter.transform.localPosition = Vector3.zero;
		GameObject.DontDestroyOnLoad( musicMounter);
		mSceneAudioSource = musicMounter.AddComponent<AudioSource>();
		// Looping is off because OnUpdateSceneMusic replays the track whenever it stops.
		mSceneAudioSource.loop = false;

		mSceneAudioStatus = TSceneAudioStatus.NeedInit;

		AudioToRemoveList = new List<Audio2Remove>();
		infoPool = new ObjectPool();
		infoPool.Initialize(typeof(AudioInof), null, 20, 500);
		audio2RemovePool = new ObjectPool();
		audio2RemovePool.Initialize(typeof(Audio2Remove), null, 20, 500);
	}

	#region switcher
	public bool InitAudio()
	{
		// Loads the path maps before the volumes are read; the method always returns true.
		LoadConfPath();
		
		InitAudioValume();
		
		InitMusicValume();

		return true;
	}
	private void InitAudioValume()
	{
		float fAudio = 0f;
		// A stored T3.AUDIO value wins; otherwise the default percent is scaled, so 80 becomes
		// 0.8. The result is written back, so the setting exists afterwards.
		if (!Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysSettingConfigFloat("T3.AUDIO", ref fAudio))
		{
			fAudio = xyjClient.Setting.DefaultAudioVolume / 100.0f;
		}

		mAudioVolume = fAudio;

        FenteDex.Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysSettingConfig("T3.AUDIO", mAudioVolume.ToString());
	}

    

	private void InitMusicValume()
	{
		mfSceneVolume = 0;
		if (!Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysSettingConfigFloat("T3.MUSIC", ref mfSceneVolume))
		{
			// Without a stored T3.MUSIC value, the fallback is 1 minus the default percent; a
			// default of 30 gives 0.7.
			mfSceneVolume = 1 - 1.0f * xyjClient.Setting.DefaultMusicVolume / 100.0f;
		}

        if (mSceneAudioSource != null)
        {
            mSceneAudioSource.volume = mfSceneVolume;
        }

        FenteDex.Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysSettingConfig("T3.MUSIC", mfSceneVolume.ToString());
	}

	public void Free()
	{	
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELoadSceneEnd, LoadSceneAudio);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELoadSceneStar, UnLoadSceneAudio);
	}
	#endregion

    #region resource loading

    #region resource location

	void LoadConfPath()
	{
		// If Audio.config is missing, neither map is loaded, because the method returns before
		// reading music.config. Both path getters call this again while their map is empty.
		TextFileHolder fileHandle = ResourceConfigManager.instance.GetConfig( "Audio.config" );
		if( fileHandle == null)
		{
			return;
		}
		ResourcePathMap = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(fileHandle.bin);


		//scene music
		TextFileHolder sceneMusicHandle =
			ResourceConfigManager.instance.GetConfig("music.config");
		if (sceneMusicHandle == null)
		{
			return;
		}
		MusicPathmMap =
			LitJson.JsonMapper.ToObject<Dictionary<string, string>>(sceneMusicHandle.bin);

	}

	public int GetEntityTypeFxWeight( EntityType type)
	{
		// Returns the enum's numeric value as a weight.
		return (int)type;
	}
    #endregion
	
	#region template management
	public void PreLoadTemplate( string name, int audioWeight = 0)
	{
		// Registers the weight and starts loading with only the template handler, so a later
		// CreateAudioInfo can clone instead of loading.
		if( string.IsNullOrEmpty( name))
		{
			return;
		}
		AddWeightKey( name, audioWeight);		
		LoadResource( name, null);
	}
	GameObject LoadResource( string name, AssetEx.LoadComplete loadCompleteHandle)
	{
		// DelegateAddTemplete is chained onto every handler, so each completed load also tries to
		// register a template. With no path, nothing is requested and the handlers never fire,
		// which leaves a placeholder info without a real object. If the asset is already done, an
		// instance is returned at once.
		string path = GetAudioResourcePath( name);
		
        if (loadCompleteHandle != null)
		    loadCompleteHandle += DelegateAddTemplete;
        else
            loadCompleteHandle = DelegateAddTemplete;

		if( string.IsNullOrEmpty( path))
		{
			return null;
		}
        AssetEx asset = AssetManager.instance.GetAsset(path, loadCompleteHandle, AssetEx.AssetType.AssetType_AssetBundle, AssetPRI.DownloadPRI_Low);

		if ( asset != null && string.IsNullOrEmpty( asset.error) && asset.isDone)
        {
            Object t = asset.Instantiate();
			if( t == null)
			{
	            return null;
			}
            GameObject template = t as GameObject;
            return template;
		}
		return null;
	}	
	void DelegateAddTemplete(AssetEx assetSO)
    {
		// Handler for finished loads. It instantiates the asset and keeps it as a template,
		// queueing it for destruction when it has no AudioSource or its name is already taken.
		if( assetSO == null)
		{
			return;
		}
        GameObject template = assetSO.Instantiate() as GameObject;
		if( template == null)
		{
			return;
		}

		if (template.audio == null)
		{
			PushAudioToDestroy(template);
            return;
        }

        if (!AddTemplate(template))
        {
            PushAudioToDestroy(template);
        }
    }
	bool AddTemplate( GameObject template)
	{
		if( template != null && template.audio != null)
		{
			if( AudioTempleteMap.ContainsKey( template.name))
			{
				return false;
			}
			
			// Templates are parked inactive under the mounter, so they neither play nor show.
			QuietGameObject( ref template);
			AudioTempleteMap.Add( template.name, template);
			return true;
		}
		return false;
	}
	GameObject CloneFromTemplate( string name)
	{
		if( string.IsNullOrEmpty( name))
		{
			return null;
		}
		GameObject template = null;
		GameObject clone = null;
		if( AudioTempleteMap.TryGetValue( name, out template))
		{
			if( template == null)
			{
				return null;
			}
			clone = GameObject.Instantiate( template) as GameObject;
			if( clone != null)
			{
				// The clone is renamed to the requested name because cached objects are stored
				// under their GameObject name and looked up by sound name.
				clone.name = name;
			}
		}
		return clone;
	}

	#endregion
	void AddWeightKey( string name, int weight)
	{
		// Sorts a name into the high or low right list by the low 16 bits of the weight, where 0
		// means high. A new name goes straight into its list. An existing low name is promoted to
		// high when asked with 0, and every other repeat is ignored. For example,
		// DefaultAudioWeight 10 puts a new name in the low list, and a later HightRightWeight
		// call, whose low bits are 0, promotes it.
		if( string.IsNullOrEmpty( name))
		{
			return;
		}
		int right = weight & AudioTypeWeightFilter;
		if( mHighRightKey.Contains( name) || mLowRightKey.Contains( name))
		{
			if( right == 0)
			{
				if( mLowRightKey.Contains( name))
				{
					mLowRightKey.Remove( name);
					mHighRightKey.Add( name);
				}
				else
				{
					return;					// don't set high right to allready existed key
				}
			}
			else
			{
				if( mHighRightKey.Contains( name))
				{
					return;					// don't set low right to existed key
				}
				else
				{
					return;					// no need to add low right key, or recover from low right key
				}
			}
		}
		else
		{
			if( right == 0)
			{
				mHighRightKey.Add( name);
			}
			else
			{
				mLowRightKey.Add( name);
			}
		}
	}
	void QuietGameObject( ref GameObject obj)
	{
		// Parking state for templates and cached objects: inactive, under the mounter, with zero
		// local position, identity rotation and unit scale.
		if( obj != null)
		{
			obj.SetActive(false);
			obj.transform.parent = audioMounter;
			tempVect3.Set(0f, 0f, 0f);
			obj.transform.localPosition = tempVect3;
			obj.transform.rotation = Quaternion.identity;
			tempVect3.Set(1f, 1f, 1f);
			obj.transform.localScale = tempVect3;
		}
	}
	void RecoverGameObject( ref GameObject obj, Vector3 pos)
	{
		// Activation happens before the AudioSource is touched, so Stop cancels anything
		// playOnAwake started, and playOnAwake is then turned off for later activations.
		if( obj != null)
		{
			obj.transform.parent = null;
			obj.transform.position = pos;
			obj.SetActive(true);

			if( obj.audio != null)
			{
				obj.audio.playOnAwake = false;
				obj.audio.Stop();
			}
		}
	}
	#region 资源路径(暂时只手动配置test)
    
	public string GetAudioResourcePath( string resourceName)
	{
		// An empty name returns an empty string. An unknown name yields null, because TryGetValue
		// overwrites path.
		if( string.IsNullOrEmpty( resourceName))
		{
			return string.Empty;
		}

		string path = string.Empty;
		if( ResourcePathMap == null || ResourcePathMap.Count == 0)
		{
			LoadConfPath();
		}
		if(ResourcePathMap!=null)
		    ResourcePathMap.TryGetValue( resourceName, out path);

		return path;
	}

	public string GetMusicResourcePath( string musicName)
	{
		// Same lookup as GetAudioResourcePath, over the music map; unknown names also yield null.
		if( string.IsNullOrEmpty( musicName))
		{
			return string.Empty;
		}
		string path = string.Empty;
		if( MusicPathmMap == null || MusicPathmMap.Count == 0)
		{
			LoadConfPath();
		}
		if(MusicPathmMap!=null)
		    MusicPathmMap.TryGetValue( musicName, out path);
		return path;
	}
    #endregion
	#endregion


    // release
    #region release
    private void ReleaseAudioGameObject( object obj)
	{
		// Release callback for the cache pool. Objects are queued rather than destroyed
		// immediately.
		GameObject go = obj as GameObject;
		if( go != null)
		{
			PushAudioToDestroy( go);
		}
	}

	void UnLoadAudioResource( ClientEvent eve)
	{
		// Low-right names lose their templates and cached objects. High-right templates stay, and
		// the cache for each of those names is shrunk by its free count.
		for( int i=0; i< mLowRightKey.Count; ++i)
		{
			string name = mLowRightKey[i];
			GameObject template = null;
			if( AudioTempleteMap.TryGetValue( name, out template))
			{
				PushAudioToDestroy( template);
				AudioTempleteMap.Remove( name);
			}
			audioCachePool.ClearCache( name);
		}
		mLowRightKey.Clear();

		for( int i=0; i< mHighRightKey.Count; ++i)
		{
			audioCachePool.ShrinkCache( mHighRightKey[i], audioCachePool.GetFreeCacheCount( mHighRightKey[i]));
		}
	}
	public void ClearAllCache( bool clearHighWeightResource = false)
	{
		// Clears the whole cache pool and then destroys every queued object at once instead of one
		// per Update. High-right templates are removed only when clearHighWeightResource is true.
		audioCachePool.ClearAllCache();

		for( int i=0; i< mLowRightKey.Count; ++i)
		{
			string name = mLowRightKey[i];
			GameObject template = null;
			if( AudioTempleteMap.TryGetValue( name, out template))
			{
				PushAudioToDestroy( template);
				AudioTempleteMap.Remove( name);
			}
		}
		mLowRightKey.Clear();

		if( clearHighWeightResource)
		{
			for( int i=0; i< mHighRightKey.Count; ++i)
			{
				string name = mHighRightKey[i];
				GameObject template = null;
				if( AudioTempleteMap.TryGetValue( name, out template))
				{
					PushAudioToDestroy( template);
					AudioTempleteMap.Remove( name);
				}
			}
			mHighRightKey.Clear();
		}

		int numObjDestroy = mAudioToDestroy.Count;
		for( int i=numObjDestroy-1; i>=0; i--)
		{
			GameObject obj = mAudioToDestroy[i];
			if( obj != null)
			{
				Object.Destroy( obj);
			}
		}
		mAudioToDestroy.Clear();
	}
	void PushAudioToDestroy( GameObject go)
	{
		if( !mAudioToDestroy.Contains( go))
		{
			mAudioToDestroy.Add( go);
		}
	}

	GameObject PopAudioToDestroy()
	{
		// Takes the most recently queued object, or returns null when the queue is empty.
		GameObject go = null;
		if( mAudioToDestroy.Count > 0)
		{
			go = mAudioToDestroy[mAudioToDestroy.Count - 1];
			mAudioToDestroy.RemoveAt( mAudioToDestroy.Count-1);
		}
		return go;
	}
	#endregion


	#region play audio
	public bool IsAudioListening()
	{
		return !AudioListener.pause;
	}
	public void SwitchAudio( bool switcher)
	{
		AudioListener.pause = !switcher;
	}

	public float GetListenerVolume()
	{
		return AudioListener.volume;
	}
	public void SetListenerVolume( float volume)
	{
		// A volume of zero or less pauses the listener without changing its volume; a later
		// positive volume unpauses it.
		if( volume <= 0)
		{
			SwitchAudio( false);
		}
		else if( volume > 1)
		{
			SwitchAudio( true);
			AudioListener.volume = 1;
		}
		else
		{
			SwitchAudio( true);
			AudioListener.volume = volume;
		}
	}

	public bool IsAudioPause()
	{
		// Pause is forced by AudioMustPause or follows from an effect volume of 0.
		// OnLoadGameObjectComplete checks it before instantiating loaded sounds.
		if( mAudioMustPause)
		{
			return true;
		}
		if( mAudioVolume <= 0)
		{
			return true;
		}

		return false;
	}

	public float GetAudioVolume()
	{
		return mAudioVolume;
	}

	public float GetSceneMusicVolume()
	{
		// Reads the source's current volume, which lies between 0 and mfSceneVolume during a fade.
		float vol = 0f;
		if (mSceneAudioSource == null)
		{
			return vol;
		}
		return mSceneAudioSource.volume;
	}
	public void ChangeAudioVolume( float volume)
	{
		// Clamps the volume to 0..1 and saves it. The listener is paused only when both the music
		// source volume and the effect volume are 0; any other combination unpauses it. Button
		// sounds pause whenever the effect volume is 0. Existing AudioInof volumes are left as
		// they are; only infos created later take the new value.
		if( volume < 0)
		{
			volume = 0;
		}
		if( volume > 1)
		{
			volume = 1;
		}
		mAudioVolume = volume;

        FenteDex.Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysSettingConfig("T3.AUDIO", volume.ToString());
	
		bool isPause = false;

        if (mSceneAudioSource != null && mSceneAudioSource.volume <= 0 && volume <= 0)
		{
			isPause = true;
		}

		if (isPause)
		{
			AudioListener.pause = true;
		}
		else
		{
			AudioListener.pause = false;
		}
		if (volume <= 0.0f)
		{
			NGUIExTools.SetButtonSoundPause(true);
		}
		else
		{
			NGUIExTools.SetButtonSoundPause(false);
		}
	}
    public void ChangeSceneMusicVolume(float volume)
    {
        // Sets the source volume directly, which also moves the fade target. The listener is
        // paused by the same both-zero rule as ChangeAudioVolume.
        if (volume < 0)
        {
            volume = 0;
        }
        if (volume > 1)
        {
            volume = 1;
        }
        mfSceneVolume = volume;
        if (mSceneAudioSource != null)
            mSceneAudioSource.volume = mfSceneVolume;

        FenteDex.Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysSettingConfig("T3.MUSIC", volume.ToString());

        bool isPause = false;
        if (mSceneAudioSource != null && mSceneAudioSource.volume <= 0 && mAudioVolume <= 0)
        {
            isPause = true;
        }

        if (isPause)
        {
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
    }
	#endregion


	#region manege audio info
	public void Update(float deltaTime)
	{
		// Each expired record returns its info to infoPool and itself to audio2RemovePool. The
		// detached object is parked, then cached under its name, or queued for destruction when it
		// is a placeholder. Only one queued object is destroyed per call.
		for( int i=0; i< AudioToRemoveList.Count; ++i)
		{
			Audio2Remove info = AudioToRemoveList[i];
			if( info == null)
			{
				AudioToRemoveList.RemoveAt(i);
				continue;
			}

			info.RemainTime -= deltaTime;
			if( info.RemainTime > 0)
			{
				continue;
			}

			AudioToRemoveList.RemoveAt(i);
			AudioInof audioInfo = info.Instance;
			if( audioInfo != null)
			{
				bool isFake = audioInfo.UsingFakeGameObject;

				GameObject go = audioInfo.UnCast();				
				if( go != null)
				{
					QuietGameObject( ref go);
					if( isFake)
					{
						PushAudioToDestroy( go);
					}else
					{
						audioCachePool.AddCache( go.name, go);
					}
				}

				infoPool.GiveBackObject( audioInfo.GetHashCode());
			}

			audio2RemovePool.GiveBackObject( info.GetHashCode());
		}

		
		GameObject clearGo = PopAudioToDestroy();
		if( clearGo != null)
		{
			Object.Destroy( clearGo);
		}
		
		OnUpdateSceneMusic( deltaTime);
	}
	public void PoolUpdate()
	{
		// Runs the cache pool's own update. It is called separately from Update.
		if( audioCachePool != null)
		{
			audioCachePool.Update();
		}
	}

	public AudioInof CreateAudioInfo( string name, Vector3 pos, int audioWeight = DefaultAudioWeight)
	{
		// Looks first for a cached object, then a template clone, then LoadResource. Only when all
		// three give nothing is a placeholder GameObject cast, and OnLoadGameObjectComplete
		// replaces it when the load finishes. Nothing releases the info until the caller passes it
		// to GiveBackAudioInfo.
		if( string.IsNullOrEmpty( name))
		{
			return null;
		}
		AddWeightKey( name, audioWeight);

		AudioInof info = infoPool.RentObject() as AudioInof;

		if( info != null)
		{
			info.Name = name;
			GameObject cloneGo = audioCachePool.TryHitCache( name) as GameObject;
			
			if( cloneGo == null)
			{
				cloneGo = CloneFromTemplate( name);
				if( cloneGo == null)
				{
					cloneGo = LoadResource( name, info.OnLoadGameObjectComplete);		// load resource
				}
			}
			
			if( cloneGo != null)
			{
				RecoverGameObject( ref cloneGo, pos);
				info.Cast( cloneGo, true);
				info.UsingFakeGameObject = false;
				info.CreateAudio();
			}
			else
			{
				cloneGo = new GameObject( "Fake Audio GameObject");
				RecoverGameObject( ref cloneGo, pos);
				info.Cast( cloneGo, true);
				info.UsingFakeGameObject = true;
				info.CreateAudio();
			}

			// Copies the effect volume now in force into the info.
			info.AudioVolume = mAudioVolume;
		}
		return info;
	}
	public AudioInof CreateAudioInfoWithLifeTime( string name, Vector3 pos, float lifeTime, int audioWeight = DefaultAudioWeight)
	{
		// Schedules the release right after creation. With DefaultLifeTime, Delay is still 0 here,
		// so the info lives its Duration plus 0.1 seconds; a 2 s clip lasts 2.1 s.
		AudioInof info = CreateAudioInfo( name, pos, audioWeight);
		if( info != null)
		{
			GiveBackAudioInfo( info, lifeTime);
		}
		return info;
	}

	public void GiveBackAudioInfo( AudioInof info, float removeDelay = 0)				
	{	
		if( info == null)
		{
			return;
		}
		// For example, Duration 2.5 and Delay 0.5 give 3.1 seconds. Any other value, including 0,
		// is used as it is, and 0 means release on the next Update.
		if( removeDelay == DefaultLifeTime)
		{
			removeDelay = info.Duration + info.Delay + 0.1f;		// +0.1s to ensure info not be GiveBack twice
		}
		// An info that is already scheduled just gets its remaining time replaced, so giving it
		// back twice never creates two records.
		for( int i=0; i< AudioToRemoveList.Count; ++i)
		{
			if( AudioToRemoveList[i].Instance == info)
			{
				AudioToRemoveList[i].RemainTime = removeDelay;
				return;
			}
		}
		Audio2Remove audio2Remove = audio2RemovePool.RentObject() as Audio2Remove;
		if( audio2Remove != null)
		{
			audio2Remove.Instance = info;
			audio2Remove.RemainTime = removeDelay;
			AudioToRemoveList.Add( audio2Remove);
		}else
		{
			// When no Audio2Remove record can be rented, the info is released at once, the same
			// way Update would release it.
			bool isFake = info.UsingFakeGameObject;

			GameObject go = info.UnCast();				
			if( go != null)
			{
				if (isFake)
				{
					PushAudioToDestroy(go);
				}
				else
				{
					QuietGameObject(ref go);
					audioCachePool.AddCache(go.name, go);
				}
			}

			infoPool.GiveBackObject( info.GetHashCode());
		}			
	}
	public bool CheckInfoStatus( AudioInof info)
	{
		if( info == null)
		{
			return false;
		}
		// Reports infoPool's status for this info's hash code. OnLoadGameObjectComplete uses it to
		// decide whether to cache a late-loaded object or adopt it.
		return infoPool.CheckObjectStatus( info.GetHashCode());
	}
	public bool AddAudioCache( GameObject audioObj)
	{
		// Returns false, without touching the object, when it lacks an AudioSource; on false the
		// caller destroys the object.
		if( audioObj == null || audioObj.audio == null)
		{
			return false;
		}
		QuietGameObject( ref audioObj);
		return audioCachePool.AddCache( audioObj.name, audioObj);
	}
	#endregion


	#region 背景
	public void LoadSceneAudio( ClientEvent eve)
	{
		// Scene-load-end handler that plays the music for the current map.
		ushort mapId = Singleton<GameClient>.GetInstance().MapID;
		PlayMusic(mapId);
	}

	public void UnLoadSceneAudio( ClientEvent eve)
	{
        // Starts a fade-out at a speed that empties the current volume in DefaultStayTime seconds;
        // 0.6 over 2 s is 0.3 per second. A fade-out that is already running is left alone.
        if (!mbAutoStop)
        {
            mbAutoStop = true;
            mfVolumeSpeed = mSceneAudioSource.volume / xyjClient.Setting.DefaultStayTime;
        }
	}

    public void PlayMusic( ushort mapId )
    {
        // If a track was downloaded, a fade-out starts first. While the music fades out, the map
        // is remembered and UpdateAutoState loads it when the volume reaches 0; otherwise its
        // music loads now.
        if (mSceneAudioWWW != null)
        {
            UnLoadSceneAudio(null);
        }
        if( !mbAutoStop)
        {
            LoadSceneAudio(mapId);
        }
        else
        {
            muAutoLoadMapId = mapId;
            mbAutoLoad = true;
        }
    }

	private void LoadSceneAudio( ushort mapId)
	{
		// When the map's music has no path, the status becomes Empty. Otherwise the WWW download
		// starts and OnLoadSceneAudio is called right away with it.
		string audioName = SceneManager.GetInstance().GetSceneMusic(mapId); 
		string path = GetMusicResourcePath(audioName);
		
		if( string.IsNullOrEmpty( path))
		{
			mSceneAudioStatus = TSceneAudioStatus.Empty;
			return;
		}
		
		// download via WWW 
		mSceneAudioWWW = new WWW( StreamingLoader.GetResPath( path));
		OnLoadSceneAudio( mSceneAudioWWW );
	}

	private void UloadSceneAudio()
	{
		// Drops the download and both clips and sets the status to Empty.
		if( mSceneAudioWWW != null)
		{
			mSceneAudioWWW.Dispose();
			mSceneAudioWWW = null;
		}
		mLoadingClip = null;
        if (mSceneAudioSource != null)
		{
			mSceneAudioStatus = TSceneAudioStatus.Empty;
			mSceneAudioSource.clip = null;
		}

	}

    private void UpdateAutoState( float delatTime )
    {
        // The fade-out runs first, and when it reaches 0 it unloads the track and loads any
        // pending map. The fade-in runs only when no fade-out is active and stops at exactly
        // mfSceneVolume: a target of 0.8 over 2 s rises 0.4 per second and ends after 2 s. The
        // clamps make the equality checks hold exactly.
        if( mSceneAudioSource == null)
        {
            return;
        }
        if ( mbAutoStop )
		{
            float fChange =  mfVolumeSpeed * delatTime;
            float fResultN = mSceneAudioSource.volume - fChange;
			if( fResultN < 0 )
			{
				fResultN = 0;
			}
            mSceneAudioSource.volume = fResultN;

			if( fResultN == 0 )
			{
				// free previouse audio
                UloadSceneAudio();

				// stop
                mbAutoStop = false;
                if (mbAutoLoad)
                {
                    LoadSceneAudio(muAutoLoadMapId);
                    mbAutoLoad = false;
                }
			}

		}
        if (!mbAutoStop && mbAutoStart)
		{
            float fChange  = mfVolumeSpeed * delatTime;
            float fResultN = mSceneAudioSource.volume + fChange;
            if (fResultN > mfSceneVolume)
            {
                fResultN = mfSceneVolume;
            }
            mSceneAudioSource.volume = fResultN;

            if (fResultN == mfSceneVolume)
            {

                // start
                mbAutoStart = false;
            }

		}
    }

	private void OnUpdateSceneMusic(float delatTime)
	{
        // A track in Playing state that has stopped is started again. ResourceReady waits until
        // the streamed clip reports isReadyToPlay, then moves it onto the source. NeedInit loads
        // music for the current map, and other states do nothing.
        if (mSceneAudioSource == null)

		{
			return;
		}

        UpdateAutoState( delatTime );


		if(mSceneAudioStatus == TSceneAudioStatus.Playing)
		{
            if (!mSceneAudioSource.isPlaying)
			{
				PlaySceneMusic();
			}
		}
		else if( mSceneAudioStatus == TSceneAudioStatus.ResourceReady)
		{
			if (null == mLoadingClip)
			{
				return;
			}
			if (false == mLoadingClip.isReadyToPlay)
			{
				return;
			}
			
			mSceneAudioStatus = TSceneAudioStatus.Playing;
			mSceneAudioSource.clip = mLoadingClip;
			mLoadingClip = null;
			
			PlaySceneMusic();
		}
		else if( mSceneAudioStatus == TSceneAudioStatus.NeedInit)
		{
			// A null argument selects the ClientEvent overload, which reads the current map ID.
			LoadSceneAudio( null);
		}
		else
		{
			return;
		}
	}


    // sound string handle
    private void OnLoadSceneAudio(WWW audioWWW)
	{
		// Asks for a 2D streamed clip, so a clip object is available before the download ends. The
		// volume is set to 0 and a fade-in toward mfSceneVolume is armed, while the clip waits in
		// mLoadingClip until it is ready.
		if( audioWWW == null)
		{
			return;
		}
		AudioClip clip = audioWWW.GetAudioClip(false, true);
		if( clip == null)
		{
			return;
		}

        if (mSceneAudioSource != null)
        {
            mbAutoStart = true;
            mfVolumeSpeed = mfSceneVolume / xyjClient.Setting.DefaultStayTime;

            mSceneAudioSource.volume = 0f;
            mSceneAudioStatus = TSceneAudioStatus.ResourceReady;
            mLoadingClip = clip;
        }
	}

	private void PlaySceneMusic()
	{
        if (mSceneAudioSource == null || mSceneAudioSource.clip == null)
		{
			return;
		}
        
        mSceneAudioSource.Play();
    }

	public void PlayAudioSimple(string audioName)
	{
		// Plays one sound at the origin and releases the previous one first; with the default
		// delay of 0, that earlier info is released on the next Update. The new info stays held
		// until the next call.
		if (string.IsNullOrEmpty(audioName))
		{
			return;
		}
		if( mUIAudio != null)
		{
			mUIAudio.StopAudio();
			GiveBackAudioInfo( mUIAudio);
			mUIAudio = null;
		}
		mUIAudio = CreateAudioInfo(audioName, Vector3.zero, AudioManager.DefaultAudioWeight);
		if( mUIAudio != null)
		{
			mUIAudio.PlayAudio(false);
		}
	}
	#endregion
}
