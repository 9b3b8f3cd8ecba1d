/*
 * Persistent singleton that tracks the pause state, the coins collected in the current level, and
 * the coin balance kept by the Unibiller billing library. It also reacts to purchases and to
 * cheating. Start registers the billing handlers only when the unibillInventory resource loads,
 * and OnDisable removes them. The anti-cheat detectors started in Awake set a flag. OnGUI acts on
 * that flag by emptying the coin balance, deleting all PlayerPrefs and quitting.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class DXGameManager : MonoBehaviour {

	public event Callback<bool> OnGamePaused; //Add listeners to this event at UI Manager Script.

	private static DXGameManager _instance = null;

	ObscuredBool cheatingDetect = false; //Make sure this variable wasn't modify by the player

	public static DXGameManager instance {
		get {

			if (_instance == null) {
				// Only an object created here is marked DontDestroyOnLoad; an instance found in
				// the scene is returned as it is.
				_instance = (DXGameManager) FindObjectOfType (typeof(DXGameManager));

				if (_instance == null) {
					GameObject obj = new GameObject ("_DXGameManager");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent<DXGameManager> ();
				}

			} 

			return _instance;

		}
	}


	/// <summary>
	/// Reading initialises the biller first if needed; the setter does not.
	/// </summary>
	public ObscuredInt AllCoins {
		get {

			if (!Unibiller.Initialised)
				Unibiller.Initialise();

			return (int) Unibiller.GetCurrencyBalance ("Coins");

		}

		set {

			ObscuredInt oldValue = (int) Unibiller.GetCurrencyBalance ("Coins");
			// The setter turns the new total into a delta. With a balance of 100, assigning 70
			// gives -30 and debits 30, while assigning 130 credits 30. Every assignment broadcasts
			// GoldChanged, even when the value is unchanged.
			ObscuredInt result = (int) value - oldValue;

			if ((int) result < 0)
			{
				Unibiller.DebitBalance("Coins", Mathf.Abs(result));
			} else {
				Unibiller.CreditBalance ("Coins", result);
			}

			EventManager.Broadcast ("GoldChanged");
		}
	}

	public ObscuredInt CollectedCoins {get;set;}

	public bool IsPaused {get;private set;}
	public bool HalfPaused {get;set;}

	public void Pause() {
		Time.timeScale = 0f;
		IsPaused = true;

		//Notify the event listerner
		if (OnGamePaused != null)
			OnGamePaused (true);
	}

	public void Resume() {
		Time.timeScale = 1f;
		// Resume also clears HalfPaused, which Pause leaves untouched.
		HalfPaused = false;
		IsPaused = false;

		//Notify the event listerner
		if (OnGamePaused != null)
			OnGamePaused (false);
	}

	/// <summary>
	/// Every new scene resets time scale, the pause flags and the per-level coin count, so a pause
	/// never carries over into the next level.
	/// </summary>
	void OnLevelWasLoaded(int levelIndex) {
		Time.timeScale = 1;
		IsPaused = HalfPaused = false;

		CollectedCoins = 0;

		Resources.UnloadUnusedAssets ();
		System.GC.Collect();

	}

	//Start AntiCheat system
	void Awake() {

		ObscuredCheatingDetector.StartDetection(OnCheatingDetected);
		InjectionDetector.StartDetection(OnCheatingDetected); //Detect DLL injection stuffs
	}

	// Use this for initialization
	void Start () {

		//Make sure Unibiller was setup correctly
		if (Resources.Load ("unibillInventory.json") == null) {
			// Without the inventory resource, the object deactivates before any billing handler is
			// registered or ad component is added.
			gameObject.SetActive (false);
			return;
		}

		//Unibiller Event listeners.
		Unibiller.onBillerReady += OnBillerReady;
		Unibiller.onTransactionsRestored += OnTransactionsRestored;

		Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchaseCompleteEvent;

		if (!Unibiller.Initialised)
			Unibiller.Initialise();

		gameObject.AddComponent <AdColonyMono>();
		gameObject.AddComponent <InMobiAdsMono>();
	}
	
	void OnDisable () {
		Unibiller.onBillerReady -= OnBillerReady;
		Unibiller.onTransactionsRestored -= OnTransactionsRestored;

		Unibiller.onPurchaseCancelled -= OnPurchaseCancelled;
		Unibiller.onPurchaseFailed -= OnPurchaseFailed;
		Unibiller.onPurchaseCompleteEvent -= onPurchaseCompleteEvent;
		
	}

	void OnCheatingDetected () {
		cheatingDetect = true;
	}

	void onPurchaseCompleteEvent (PurchaseEvent obj) {
		DXSoundManager.instance.PlayPurchasedSound ();

		//Notify Gold shop updating the UI
		GoldShop gShop = FindObjectOfType <GoldShop>();
		if (gShop)
			gShop.Validate ();
	}


	void OnPurchaseFailed (PurchasableItem obj) {

	}
	void OnPurchaseCancelled (PurchasableItem obj) {

	}
	
	void OnTransactionsRestored (bool obj) {
		
	}


	void OnBillerReady (UnibillState obj) {
		
		if (obj != UnibillState.SUCCESS) {
			string allErrors = string.Empty;
			for (int i = 0; i < Unibiller.Errors.Length; i++) {
				allErrors += (Unibiller.Errors[i].ToString () + "\n");
			}
		}
	}

	void OnApplicationPause (bool paused) {
		// Going to the background pauses unless HasIn matches the scene name against the listed
		// scenes. Coming back resumes only when it does match, so a level paused this way stays
		// paused on return.
		if (paused && !Application.loadedLevelName.HasIn ("LoadingScreen", "Main Menu", "Test")) {
			Pause();
		} else if (!paused && Application.loadedLevelName.HasIn ("LoadingScreen", "Main Menu", "Test")) {
			Resume ();
		}
	}

	void OnGUI () {
		// OnGUI runs repeatedly, so once the flag is set this debit-and-clear sequence repeats on
		// each GUI call until the application quits.
		if (cheatingDetect) {
			GUILayout.Label ("Cheating detect !!! FOR CRYING OUT LOUD !!! PLEASE DON'T HACK AND PLAY FAIR !!!\r\nReseting game profile...");
			Unibiller.DebitBalance ("Coins", Unibiller.GetCurrencyBalance ("Coins"));
			PlayerPrefs.DeleteAll();
			Application.Quit ();
		}
    }
	
}
