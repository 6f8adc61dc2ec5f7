/*
 * Lose panel that can share a GIF replay of the crash. shareCrash either shares an existing
 * replay.gif or asks the camera's recorder to save one while a processing panel is shown. The
 * recorder's progress and saved callbacks only set fields, and Update reads them to drive the
 * progress bar, grant 10 coins, refresh the menu and start sharing. The GIF is deleted on Start
 * and OnDestroy, so each panel begins without a replay and only a fresh save grants coins. Sharing
 * builds an Android send intent carrying the file and localized text.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

public class GameFailPanel : MonoBehaviour {
	public Button tryAgainButton;
	public Button levelSelectButton;

	public Text timesUp;

	[SerializeField]
	private bool hideRegionButton;

	[SerializeField]
	private GameObject processingPanel;
	[SerializeField]
	private ProgressIndicator progressIndicator;
	[SerializeField]
	private RawImage snapshot;

	public GameUI gameUI;

	/// <summary>
	/// True from the save request until onFileSaved, so repeated taps don't start a second save.
	/// </summary>
	private bool isProcessingGif;
	/// <summary>
	/// Fraction from 0 to 1 reported by the recorder; any non-null value keeps the processing panel
	/// visible.
	/// </summary>
	private float? progress;

	private bool readyToShare = false;
	private Fade fade;
	private Moments.Recorder recoder;

	// Use this for initialization
	void Start () {
		fade = GetComponent<Fade>();
		// Level select stays hidden for this panel until the intro has been played.
		if (hideRegionButton && !Data.data().didPlayIntro) {
			levelSelectButton.gameObject.SetActive(false);
		}

		File.Delete(Application.persistentDataPath + "/replay.gif");
		recoder = Camera.main.GetComponent<Moments.Recorder>();
		recoder.OnFileSaved += onFileSaved;
		recoder.OnFileSaveProgress += onFileSaveProgress;
		recoder.OnPreProcessingDone += onPreProcessingDone;
	}

	public void setSnapshot(RenderTexture texture) {
		snapshot.texture = texture;
	}

	// Update is called once per frame
	void Update () {
		if (progress != null) {
			processingPanel.SetActive(true);
			// The fraction becomes a whole percent, e.g. 0.42 gives 42.
			progressIndicator.setFilled((int)(progress * 100));
		} else {
			processingPanel.SetActive(false);
		}

		// The saved callback, raised on the recorder's worker thread, only sets flags; the coins
		// and sharing run here on the main thread during Update.
		if (readyToShare) {
			readyToShare = false;

			Data data = Data.data();
			// Coins are saved first and shown as 10 earned at once; half a second later the total
			// is reloaded from saved data and the earned label is cleared.
			data.changeCoins(10);
			gameUI.gameMenu.setEarnedCoins(10, false);
			Dispatch.after(this, 0.5f, () => {
				gameUI.gameMenu.setCoins(data.loadCoins());
				gameUI.gameMenu.setEarnedCoins(0);
			});
			share();
		}
	}

	void OnDestroy()
	{
		File.Delete(Application.persistentDataPath + "/replay.gif");
	}

	public void animateOut() {
		fade.perform(0, true);
	}

	public void shareCrash () {
		if (isProcessingGif) {
			return;
		}

		// An existing file is shared at once, with no further coin reward.
		if (File.Exists(Application.persistentDataPath + "/replay.gif")) {
			share();
		} else {
			processingPanel.SetActive(true);
			isProcessingGif = true;
			recoder.Save("replay");
		}
	}

	private void share () {
		shareReplayImageAndroid();
	}

	private string shareText () {
		Data data = Data.data();
		string title;
		LevelInfoData levelInfo = LevelControl.levelControl().gameUI.LevelInfo;

		title = data.localizedString(levelInfo.levelId.sceneName() + " title");

		// The localized template receives the level title as its first format argument.
		string text = string.Format(Data.data().localizedString("share text") + " https://game.example", title);
		
		return text;
	}

	private void shareReplayImageAndroid () {
		Debug.Log("==> shareReplayImageAndroid");
		string replayPath = Application.persistentDataPath + "/replay.gif";
		// Reference of AndroidJavaClass class for intent
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		Debug.Log("==> 1");
		// Reference of AndroidJavaObject class for intent
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		Debug.Log("==> 2");
		// call setAction method of the Intent object created
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		Debug.Log("==> 3");
		// For creating the Uri object

		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		Debug.Log("==> 4");
		// The intent points at the GIF through a file URI built from the persistent data path.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + replayPath );
		Debug.Log("==> 5");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		Debug.Log("==> 6");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText() );
		Debug.Log("==> 7");
		// set the type of file
		intentObject.Call<AndroidJavaObject> ("setType", "image/gif");
		Debug.Log("==> 8");
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		Debug.Log("==> 9");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		Debug.Log("==> Calling runOnUiThread");
		// startActivity is posted to the activity's UI thread; the runnable attaches that thread
		// to JNI before calling into Java.
		currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			Debug.Log("==> Calling AttachCurrentThread");
			int foo = AndroidJNI.AttachCurrentThread();
			Debug.Log("==> Calling startActivity");
			currentActivity.Call ("startActivity", intentObject);
			Debug.Log("==> Done!");
		}));
	}

	private void onFileSaved(int workerId, string filepath) {
		// Clearing progress hides the processing panel on the next Update.
		progress = null;
		isProcessingGif = false;
		readyToShare = true;
	}

	private void onFileSaveProgress(int workerId, float progress) {
		this.progress = progress;
	}	

	private void onPreProcessingDone() {
	}
}
