using UnityEngine;
using System.Collections.Generic;

public class Wagon : MonoBehaviour
{
	[HideInInspector]
	public TrackPoint fromPoint;
	[HideInInspector]
	public TrackPoint toPoint;
	[HideInInspector]
	public float progress;
	[SerializeField] bool usePlayerSkin = true;

	[HideInInspector]
	public Wagon parent;
	[HideInInspector]
	public int? type;

	[HideInInspector]
	public int capacity;

	[Header("Prefab properties, do not edit")]
	public List<GameObject> seats;
	public float length = 3.5f;

	public GameObject meshes;
	public GameObject personPrefab;
	public GameObject coinPrefab;

	public ParticleSystem[] brakeParticles;
	public GameObject explosionObject;
	public GameObject[] brakeLights;

	public Material[] materials;

	public AudioSource motorSound;

	public int collisionThrowouts;

	public Mesh onCollisionMesh;

	public GameObject mesh;
	float targetCapacityMeterSize;
	bool? brakeParticlesEnabled = null;

	TrackPoint currentToPoint;
	float currentProgress;

	Renderer[] meshRenderers;

	[Header ("Wagon properties")]
	public Wagon wagon = null;

	[HideInInspector] public int passengers = 0;

	LayerMask interactableLayer;

	void Awake () {
		interactableLayer = LayerMask.NameToLayer ("Interactable");
	}

	public void setSkin (int index) {
		if (meshes == null) {
			return;
		}
		for (int i = 0; i < meshes.transform.childCount; i++) {
			meshes.transform.GetChild (i).gameObject.SetActive (i == index);
			if (i == index) {
				mesh = meshes.transform.GetChild (i).gameObject;
			}
		}
	}

	public void updateType (int? type) {
		this.type = type;

		if (materials.Length == 0) {
			return;
		}

		var color = materials[(type ?? -1) + 1]; //we also use null to tell wagon to be white
		if (!getTrain().competitorTrain) {
			for (int i = 0; i < meshRenderers.Length; i++) {
				setTypeMaterial(color, meshRenderers[i]);
			}
		}

		for (int i = 0; i < seats.Count; i++) {
			var seat = seats[i];
			setTypeMaterial(color, seat.GetComponent<Renderer>());
		}
	}

	private void setTypeMaterial (Material material, Renderer mesh) {
		if (!mesh) {
			return;
		}

		var materials = mesh.sharedMaterials;
		for (int i = 0; i < materials.Length; i++) {
			if (materials[i].name.StartsWith ("Variable")) {
				materials[i] = material;
				break;
			}
		}
		mesh.sharedMaterials = materials;
	}

	public void setTrainType (int type) {
		updateType(type);
		if (wagon != null) wagon.setTrainType(type);
	}

	public void Init (TrackPoint to, TrackPoint from, float progress)
	{
		setBrakeLights(false);

		if (usePlayerSkin) {
			setSkin(Preferences.skin);
		}
		if (mesh.GetComponent<Renderer>()) {
			meshRenderers = new Renderer[] { mesh.GetComponent<Renderer>() };
		} else {
			meshRenderers = mesh.GetComponentsInChildren<Renderer>();
		}
		updateType(null);

		toPoint = to;
		fromPoint = from;
		//progress has to be updated AFTER the toPoint and fromPoint are set,
		//since setProgress doesn't simply update the progress
		progress -= length;
		this.progress = progress;
		capacity = seats.Count;
		updateCapacityMeter();

		if(wagon != null)
		{
			wagon.parent = this;
			wagon.Init(to, from, progress);
		}
	}

	public virtual void LateUpdate ()
	{
		updatePosition();
	}

	public void move (float length) 
	{
		if (fromPoint == null || toPoint == null) {
			return;
		}
		progress += length;
		while (true) {
			if (fromPoint == null || toPoint == null) {
				return;
			}
			float distance = Vector3.Distance (fromPoint.position, toPoint.position);
			if (progress >= distance) {
				progress -= distance;
				moveToNextPoint ();
			} else if (progress < 0) {
				moveToPreviousPoint ();
			} else {
				break;
			}
		}
		if (wagon != null) {
			wagon.move(length);
		}
	}

	public virtual void moveToNextPoint () {
		var oldFromPoint = toPoint;
		toPoint = toPoint.nextPoint(fromPoint);
		if (toPoint == null) {
			Debug.Log ("END OF RAIL OHNOES!!");
			this.getTrain().crash();
			return;			
		}
		fromPoint = oldFromPoint;
		locationPointUpdated();
	}

	public virtual void moveToPreviousPoint ()
	{
		var oldFromPoint = fromPoint;
		fromPoint = fromPoint.nextPoint(toPoint);
		toPoint = oldFromPoint;
		if (fromPoint == null || toPoint == null) {
			Debug.Log("WAGON '" + name + "' ISN'T CONNECTED!!");
			this.crash();
			return;	
		}
		float distance = Vector3.Distance (fromPoint.position, toPoint.position);
		progress += distance;
		locationPointUpdated();
	}

	public void updateCapacityMeter () {
		for (int i = 0; i < seats.Count; i++) {
			seats[i].GetComponent<Renderer> ().enabled = passengers > i;
		}
	}

	public void updatePosition () {
		if(toPoint == null || fromPoint == null) {
			return;
		}
		if (toPoint == currentToPoint && progress == currentProgress) {
			return;
		}
		currentToPoint = toPoint;
		currentProgress = progress;
		Vector3? position = progressTo(toPoint, fromPoint, progress);
		if (position == null) {
			return;
		}
		this.transform.position = position.Value;
		Vector3? frontPosition = progressTo(toPoint, fromPoint, progress + length);
		if (frontPosition == null) {
			return;
		}
		//rotation: keep z rotation from before
		var prevZ = transform.eulerAngles.z;
		transform.rotation = Quaternion.LookRotation(frontPosition.Value - transform.position);
		var euler = transform.eulerAngles;
		euler.z = prevZ;
		transform.eulerAngles = euler;
	}

	protected virtual void locationPointUpdated () {

	}

	static Vector3? progressTo (TrackPoint to, TrackPoint from, float progress) {
		float distance = Vector3.Distance (from.position, to.position);

		if (progress > distance) {
			var next = to.nextPoint(from);
			if (next == null) {
				return null;
			}
			return progressTo (next, to, progress - distance);
		} else if (progress < 0) {
			var next = from.nextPoint(to);
			if (next == null) {
				return null;
			}
			float distanceBehind = Vector3.Distance (from.position, next.position);
			return progressTo (from, next, progress + distanceBehind);
		} else {
			return pointBetween(from.position, to.position, progress);
		}
	}

	static Vector3 pointBetween (Vector3 point1, Vector3 point2, float progress) {
		return (point2 - point1) * (progress / Vector3.Distance(point1, point2)) + point1;
	}

	void OnDrawGizmos () {
		if (fromPoint) {
			Gizmos.color = Color.black;
			Gizmos.DrawLine (transform.position + new Vector3(0, 0.2f, 0), fromPoint.position + new Vector3(0, 0.2f, 0));
		}
		if (toPoint) {
			Gizmos.color = Color.white;
			Gizmos.DrawLine (transform.position + new Vector3(0, 0.2f, 0), toPoint.position + new Vector3(0, 0.2f, 0));
		}
	}

	public Train getTrain () {
		if (parent == null) {
			return this as Train;
		} else {
			return parent.getTrain();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		var layer = other.gameObject.layer;
		if (layer == interactableLayer)
		{
			return;
		}
		var wagon = other.gameObject.GetComponent<Wagon>();
		if (wagon == null)
		{
			return;
		}
		var train = getTrain();
		if (train == null)
		{
			return;
		}
		var otherTrain = wagon.getTrain();
		if (otherTrain == null)
		{
			return;
		}
		if (train == otherTrain)
		{
			return;
		}
		getTrain().stopped = true;
		wagon.getTrain().stopped = true;

		GameObject collidePoint = new GameObject();
		collidePoint.transform.position = this.transform.position;

		LevelControl.levelControl().didCrash(collidePoint);
		getTrain().crash ();
	}

	void spitOutPassenger (int type) {
		var person = Instantiate (personPrefab);
		person.GetComponent<Person>().setType(type);
		person.transform.parent = this.mesh.transform;
		person.transform.localPosition = Vector3.zero;
		person.transform.Rotate((Random.value - 0.5f) * 180, (Random.value - 0.5f) * 180, (Random.value - 0.5f) * 180);
		person.GetComponent<BoxCollider>().enabled = true;
		person.AddComponent<Rigidbody> ();
		person.GetComponent<Rigidbody> ().AddForce(this.transform.up * 200);
	}

	void spitOutThrowout () {
		var person = Instantiate (personPrefab);
		person.transform.parent = this.mesh.transform;
		person.transform.localPosition = Vector3.zero;
		person.transform.Rotate((Random.value - 0.5f) * 180, (Random.value - 0.5f) * 180, (Random.value - 0.5f) * 180);
		person.GetComponent<Collider>().enabled = true;
		person.AddComponent<Rigidbody> ();
		person.GetComponent<Rigidbody> ().AddForce(this.transform.up * 100);
	}

	//Crashes the wagon and returns the generated mesh
	public GameObject crash () {
		if (this is Train && !(this is Car) && explosionObject != null) {	
			var explosion = Instantiate (explosionObject);
			explosion.transform.position = this.transform.position;
		}
		if (personPrefab != null) {	
			if (type != null) {
				for (int i = 0; i < passengers; i++) {
					spitOutPassenger (type.Value);
				}
			}
		}
		if (personPrefab != null)
		{
			for (int i = 0; i < collisionThrowouts; i++) {
				spitOutThrowout();
			}
		}
		var meshToSpawn = mesh;

		if(onCollisionMesh != null)
		{
			mesh.GetComponent<MeshFilter>().sharedMesh = onCollisionMesh;
		}

		meshToSpawn.transform.SetParent(null, true); //detach from wagon w/o breaking
		meshToSpawn.AddComponent<Rigidbody> ();
		meshToSpawn.GetComponent<BoxCollider>().enabled = true;
		meshToSpawn.GetComponent<Rigidbody> ().mass = this is Car ? 0.1f : 1;
		meshToSpawn.GetComponent<Rigidbody> ().AddForce(this.transform.up * 100 * UnityEngine.Random.Range(0.5f, 2));
		meshToSpawn.GetComponent<Rigidbody> ().AddForce(this.transform.forward * 100 * UnityEngine.Random.Range(0.5f, 2));
		meshToSpawn.GetComponent<Rigidbody> ().AddForce(UnityEngine.Random.rotation.eulerAngles * 0.1f);

		if (wagon != null) {
			wagon.crash (); //Chains all wagon crashes
		}
		Destroy(this.gameObject);
		return meshToSpawn;
	}

	public void setBrakeParticles (bool enabled) {
		//optimization
		if (brakeParticlesEnabled != null && enabled == brakeParticlesEnabled) {
			return;
		}
		brakeParticlesEnabled = enabled;

		foreach(var particleSystem in this.brakeParticles) {
			if (enabled) {
				particleSystem.gameObject.SetActive (true);
			} else {
				Dispatch.after (this, 0.5f, () => particleSystem.gameObject.SetActive (false));
			}			
			particleSystem.enableEmission = enabled;
		}

		if (wagon) {
			wagon.setBrakeParticles (enabled);
		}
	}

	public void setBrakeLights (bool on) {
		foreach (var light in brakeLights) {
			light.SetActive (on);
		}
		if (wagon != null) {
			wagon.setBrakeLights (on);
		}
	}

}
