/*
 * Runs a table-flip level. Start plays one of two intro sequences, chosen by bonusLevel, that
 * shows the characters, shows the HUD and then enables swiping. While dragging, Update records
 * each axis's peak delta in its current direction and moves controlObject to where the pointer ray
 * meets layer 10. On release, a strong enough upward stroke, with contactX (set through
 * MyCollisionEnterX) within ±0.9, flips the table once. The flip scales its forces from the peaks,
 * adds slow motion and a zoom, knocks the characters over and sets gameStatus to 2 after
 * endGameTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class TouchTrack : MonoBehaviour {

	public float 		trackX = 1;
	public GameObject 	controlObject;
	public GameObject 	flipObject;
	public GameObject   tableCloth;
	public GameObject   RolliCauli;
	public GameObject	Pomoh;
	public GameObject   PepperPup;
	public GameObject   launchContainer;
	public GameObject   mainCanvas;
	public GameObject   levelCanvas;
	public GameObject   touchTutorial;
	public Animator     introCanvasAnimator;	
	public bool			showDebug;
	public bool			tracking;
	public GameObject 	particle;
	private int			pointerId;
	public bool			touchActive;
	public int			bonusLevel = 5;
	public int 			collideCount = 1;
	/// <summary>
	/// Intro timing: startTime before stage 1, startTime2 before stage 2, and startGameTime after
	/// stage 2 until swiping is enabled.
	/// </summary>
	public float 		startTime = 1.75f;
	public float 		startTime2 = 3.5f;
	public float		startGameTime = 2.0f;
	public float		endGameTime = 5.0f;
	public AudioClip 	SlowSoundFx;
	public float		flipMinXForce;
	public float		flipMaxXForce = 400f;
	public float		flipMaxYForce = 1000f;
	public float		flipMinYForce = 200f;
	public float		flipZForce = 200f;
	public float		flipZForce2;
	public Vector3	flipTorque;
	public float		mouseMaxXRange = 0.6f;
	public float		mouseMinXRange = 0.1f;
	public float		mouseMaxYRange = 0.4f;
	public float		mouseMinYRange = 0.1f;
	public float		touchMaxXRange = 80.0f;
	public float		touchMinXRange = 5.0f;
	public float		touchMaxYRange = 100f;
	public float		touchMinYRange = 5.0f;
	private float		newX;
	private float		newY;
	/// <summary>
	/// Current stroke direction per axis: 1, -1, or 0 before the first nonzero delta.
	/// </summary>
	private int			lockX;
	private int			lockY;
	/// <summary>
	/// Peak delta in the locked direction; it is negative when the lock is -1.
	/// </summary>
	private float		maxX;
	private float		maxY;
	private float		contactX; // contact stamp;
	private bool		flipped;
	float				deltaTime = 0.0f;
	private float		minfps = 99f;
	private AudioSource aSource;
	/// <summary>
	/// Scales both the slow-motion length and the zoom length.
	/// </summary>
	public float		xTimeScale = 0.3f;
	public float		xZoomTime = 1.0f;
	public float		xSlowTime = 1.5f;
	
	// Use this for initialization
	void Start () {
		int w = Screen.width, h = Screen.height;
		Debug.Log ("(" + w + "," + h + ")");
		aSource = GetComponent<AudioSource> ();
		switch (bonusLevel) {
		case 11:
			StartCoroutine(startSequence2 (startTime,startTime2));
			break;
		default:
			StartCoroutine(startSequence (startTime,startTime2));
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (showDebug) {
			// Smooths frame time, moving 10% of the way toward each new frame's value, for the fps
			// readout.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
		// Touch gives 0, which selects the pixel ranges in flipTheTable; no touch gives -1, which
		// selects the mouse-axis ranges.
		if (Input.touchCount > 0) {
			pointerId = 0;
		} else {
			pointerId = -1;
		}
		if (pointerId > 0) {
			pointerId = 1;
		}
		// A press clears the locks; the first tracked frame then overwrites maxX and maxY.
		if (Input.GetMouseButtonDown (0)) {
			tracking = true;
			lockX = 0;
			lockY = 0;
		}
		if (Input.GetMouseButtonUp(0)){
			tracking = false;
			// Both input kinds are checked against mouseMinYRange here; flipped makes the flip
			// one-shot, and a zero timeScale blocks it.
			if (maxY > mouseMinYRange && flipped == false && contactX > -0.9 && contactX < 0.9 && touchActive == true && Time.timeScale > 0) {
				flipped = true;
				Level06Control.control.tablesFlipped = true;
				flipTheTable ();
			}
		}

		if (tracking == true && Time.timeScale > 0) {
			//-- Detect Delta
			if (Input.touchCount > 0) {
				newX = (Input.touches [0].deltaPosition.x);
				newY = (Input.touches [0].deltaPosition.y);
			} else {
				newX = Input.GetAxis ("Mouse X") * trackX;
				newY = Input.GetAxis ("Mouse Y") * trackX;
			}
			//-- detect flick
			//-- detect locking X
			if (lockX == 0) {
				if (newX > 0) {
					lockX = 1;
				} else if (newX < 0) {
					lockX = -1;
				}
				maxX = newX;
			} else if (lockX > 0) { //-- currently +
				if (newX > maxX) {
					maxX = newX;
				}
				if (newX < 0) {
					lockX = 0;
					maxX = 0;
				}
			} else if (lockX < 0) { //-- currently -
				if (newX < maxX) {
					maxX = newX;
				}
				if (newX > 0) {
					lockX = 0;
					maxX = 0;
				}
			}
			//-- detect locking Y
			if (lockY == 0) {
				if (newY > 0) {
					lockY = 1;
				} else if (newY < 0) {
					lockY = -1;
				}
				maxY = newY;
			} else if (lockY > 0) { //-- currently +
				if (newY > maxY) {
					maxY = newY;
				}
				if (newY < 0) {
					lockY = 0;
					maxY = 0;
				}
			} else if (lockY < 0) { //-- currently -
				if (newY < maxY) {
					maxY = newY;
				}
				if (newY > 0) {
					lockY = 0;
					maxY = 0;
				}
			}
			//-- control the game control
			if (touchActive == true) {
				// The mask holds only bit 10, so only layer-10 colliders move controlObject.
				int lmask = 1 << 10;
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				Vector3 offset = Vector3.zero;
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, lmask)) {
					controlObject.transform.position = (hit.point+offset);
				}
			}
		}
	}
	
	IEnumerator loadHUD(float time)
	{
		yield return new WaitForSeconds (time);
		mainCanvas.GetComponent<Animator> ().Play ("Show");
	}
	
	IEnumerator enableSwipe(float time)
	{
		yield return new WaitForSeconds (time);
		touchActive = true;
	}

	
	void MyCollisionEnter(Collision collision){
		Debug.Log(collision.gameObject.name+":"+collision.contacts[0].point);
	}

	
	void MyCollisionEnterX(Collision collision){
		contactX = collision.contacts [0].point.x;
	}

	//Start the game animation for moving the UI
	IEnumerator startSequence(float maskTime, float maskStage2Time)
	{
		yield return new WaitForSeconds (maskTime);
		introCanvasAnimator.SetInteger ("stage", 1);
		Pomoh.SetActive (true);
		PepperPup.SetActive (true);
		yield return new WaitForSeconds (maskStage2Time);
		introCanvasAnimator.SetInteger ("stage", 2);
		// The HUD shows 0.5 s before swiping is enabled.
		StartCoroutine (loadHUD (startGameTime-0.5f));
		StartCoroutine(enableSwipe (startGameTime));
	}

	//Start the game animation for moving the UI
	IEnumerator startSequence2(float maskTime, float maskStage2Time)
	{
		yield return new WaitForSeconds (maskTime);
		introCanvasAnimator.SetInteger ("stage", 1);
		RolliCauli.SetActive (true);
		Pomoh.SetActive (true);
		yield return new WaitForSeconds (maskStage2Time);
		introCanvasAnimator.SetInteger ("stage", 2);
		StartCoroutine (loadHUD (startGameTime - 0.5f));
		StartCoroutine(enableSwipe (startGameTime));
	}

	//-- Slow time
	IEnumerator slowTime(float time){
		aSource.clip = SlowSoundFx;
		aSource.pitch = 0.9f;
		aSource.Play ();
		// WaitForSeconds counts scaled time, so with xSlowTime 1.5 and xTimeScale 0.3 it waits
		// 0.45 game seconds, which is 1.5 real seconds.
		Time.timeScale = xTimeScale;
		yield return new WaitForSeconds (time * xTimeScale);
		aSource.pitch = -2f;
		Time.timeScale = 1;
	}
	//-- Zoom out the camera
	IEnumerator zoomOut(float time)
	{
		// Time.time is scaled as well, so the default 0.3 game seconds lasts about 1 real second
		// while slowTime holds timeScale at 0.3.
		float totalTime = time * xTimeScale;
		float startTime = Time.time;
		while (Time.time < startTime + totalTime) {
			Camera.main.fieldOfView = Mathf.SmoothStep(40f,50f, (Time.time - startTime) / totalTime);
			yield return null;
		}
		Camera.main.fieldOfView = 50f;
	}

	void flipTheTable() {
		Vector3 flipVector = new Vector3 (0f, 0f, flipZForce);
		// Dividing by 0.9 maps the accepted contact range ±0.9 to ±1; AddForceAtPosition takes
		// this as a world position.
		Vector3 spotVector = new Vector3 (contactX/0.9f, 0.5f, -0.7f);
		tableCloth.SetActive (false);
		if (pointerId >= 0) {
			//-- Force based on up/down
			if (maxY > touchMaxYRange) {
				flipVector = flipVector + new Vector3 (0f, flipMaxYForce, 0f);
			} else {
				// Linear map from stroke to force: with defaults, a maxY of 52.5 gives 200 + 800 ×
				// 0.5 = 600. A maxY below touchMinYRange gives less than flipMinYForce.
				float calForceY = ((flipMaxYForce - flipMinYForce) * ((maxY - touchMinYRange) / (touchMaxYRange - touchMinYRange))) + flipMinYForce;
				flipVector = flipVector + new Vector3 (0f, calForceY, 0f);
			}
			//-- Force based on right left
			if (Mathf.Abs(maxX) > touchMaxXRange) {
				flipVector = flipVector + new Vector3 (flipMaxXForce * lockX, 0f, 0f);
			} else if (Mathf.Abs(maxX) >= touchMinXRange) {
				float calForceX = (((flipMaxXForce - flipMinXForce) * ((Mathf.Abs(maxX) - touchMinXRange) / (touchMaxXRange - touchMinXRange)))+flipMinXForce)*lockX;
				flipVector = flipVector + new Vector3 (calForceX, 0f, 0f);
			}
		} else 
		{
			//-- Force based on up/down
			if (maxY > mouseMaxYRange) {
				flipVector = flipVector + new Vector3(0f,flipMaxYForce,0f);
			} else 
			{
				float calForceY = ((flipMaxYForce - flipMinYForce) * ((maxY - mouseMinYRange) / (mouseMaxYRange - mouseMinYRange))) + flipMinYForce;
				flipVector = flipVector + new Vector3(0f,calForceY,0f);
			}
			//-- Force based on right left
			if (Mathf.Abs(maxX) > mouseMaxXRange) {
				flipVector = flipVector + new Vector3(flipMaxXForce*lockX,0f,0f);
			} else if (Mathf.Abs(maxX) >= mouseMinXRange) {
				float calForceX = (((flipMaxXForce - flipMinXForce) * ((Mathf.Abs(maxX) - mouseMinXRange) / (mouseMaxXRange - mouseMinXRange)))+flipMinXForce)*lockX;
				flipVector = flipVector + new Vector3(calForceX,0f,0f);
			}
		}

		StartCoroutine(zoomOut(xZoomTime));
		StartCoroutine(slowTime (xSlowTime));
		Debug.Log ("Flip Force: " + flipVector + " @" + spotVector);
		Vector3 lancherBoost = new Vector3 (100f, 0f, 0f);

		// Shock "launchpad" childs Rigidbodies with mild hit to ensure the food falls
		Rigidbody[] rbs = launchContainer.GetComponentsInChildren<Rigidbody>();
		// Each food body gets a random integer push and the same torque; the int Range excludes
		// the upper bound, so x runs from -40 to 39.
		for (int i = 0; i < rbs.Length; i ++) {
			float shockForceX = Random.Range(-40,40);
			float shockForceY = Random.Range(50,100);
			float shockForceZ = Random.Range(20,80);
			rbs[i].AddForce(shockForceX, shockForceY, shockForceZ);
			rbs[i].AddTorque(lancherBoost);
		}
		flipObject.GetComponent<Rigidbody> ().AddForceAtPosition (flipVector, spotVector);
		flipObject.GetComponent<Rigidbody> ().AddTorque (flipTorque);
		// Each case hits the characters that the matching intro sequence enabled: RolliCauli and
		// Pomoh for 11, Pomoh and PepperPup otherwise.
		switch (bonusLevel) {
		case 11:
			RolliCauli.SendMessage("messageRolliIsHit",true);
			RolliCauli.GetComponent<NavMeshAgent> ().enabled = false;
			RolliCauli.GetComponent<CharacterController> ().enabled = false;	
			RolliCauli.GetComponent<Rigidbody> ().isKinematic = false;
			// RolliCauli gets three times the flip force plus flipZForce2 along z.
			RolliCauli.GetComponent<Rigidbody> ().AddForce(flipVector*3+new Vector3(0f,0f,flipZForce2));
			Pomoh.SendMessage("PomohHit",true);
			Pomoh.GetComponent<CapsuleCollider> ().enabled = true;
			Pomoh.GetComponent<Rigidbody> ().isKinematic = false;
			Pomoh.GetComponent<Rigidbody> ().AddForce(flipVector*2);
			break;
		default:
			Pomoh.GetComponent<MoveToAlt6> ().am_i_hit = true;
			Pomoh.GetComponent<NavMeshAgent> ().enabled = false;
			Pomoh.GetComponent<CharacterController> ().enabled = false;	
			Pomoh.GetComponent<Rigidbody> ().isKinematic = false;
			Pomoh.GetComponent<Rigidbody> ().AddForce(flipVector*2);

			//Hit PepperPup
			PepperPup.GetComponent<Rigidbody> ().isKinematic = false;
			PepperPup.GetComponent<Rigidbody> ().AddForce(flipVector);
			break;
		}
		// Invoke counts scaled time, so the slow-motion window lengthens the wait before the end
		// game.
		Invoke ("startEndGame", endGameTime);
	}

	void startEndGame()
	{
		GameControl.control.gameStatus = 2;
	}
	//-- GUI
	private void OnGUI()
	{
		int h = Screen.height;
		if (showDebug) {
			GUIStyle style = new GUIStyle();
			// The font height is 4% of the screen height.
			style.fontSize = h * 4 / 100;
			style.normal.textColor = Color.red;
			float fps = 1.0f / deltaTime;
			// Before any smoothing, deltaTime is 0 and fps is Infinity, which this range check
			// skips.
			if (fps > 0 && fps < minfps)
			{
				minfps = fps;
			}
			GUI.Label (new Rect(0,0,150,30), "DeltaX: "+newX, style);
			GUI.Label (new Rect(0,30,150,30), "DeltaY: "+newY, style);
			GUI.Label (new Rect(0,60,150,30), "MaxX: "+maxX, style);
			GUI.Label (new Rect(0,90,150,30), "MaxY: "+maxY, style);
			
			GUI.Label (new Rect(0,120,150,30), "LockX: "+lockX, style);
			GUI.Label (new Rect(0,150,150,30), "LockY: "+lockY, style);
			GUI.Label (new Rect(0,180,150,30), "ContactX: "+contactX, style);
			GUI.Label (new Rect(0,210,150,30), "MinFPS: "+minfps, style);
		}
	}
}
