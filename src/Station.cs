using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Station : MonoBehaviour
{
	[Header("Prefab properties, do not edit")]
	public Transform[] platforms;	
	public GameObject personPrefab;
	public GameObject stationMesh;
	public Material[] materials;
	public AudioClip loadClip;
	public AudioClip unloadClip;
	public GameObject coinPrefab;
	public int initialPassengers = 0;
	
	public int type = 0;
	
	public bool generateType0 = false;
	public bool generateType1 = false;
	public bool generateType2 = false;
	public bool generateType3 = false;
	
	[Header("Station properties")]
	public int spawnRate = 100;
	public int capacity = 20;

	float spawnCounter = 0;
	List<Person> people = new List<Person>();
	List<int> generatedPeopleTypes;
	int[] typeCounter = new int[4];
	
	GameObject personTarget;
	
	void Awake()
	{
		generatedPeopleTypes = new List<int>();
		if (generateType0) generatedPeopleTypes.Add(0);
		if (generateType1) generatedPeopleTypes.Add(1);
		if (generateType2) generatedPeopleTypes.Add(2);
		if (generateType3) generatedPeopleTypes.Add(3);
		
		personTarget = new GameObject();
	}
	
	// Use this for initialization
	void Start ()
	{
		setType(type);
	
		for (int i = 0; i < initialPassengers; i++) {
			spawnPerson();
		}
	}
	
	private void setType(int type)
	{
		this.type = type;
		
		var renderer = stationMesh.GetComponent<Renderer>();
		var materials = renderer.sharedMaterials;
		if (materials[0].name.Contains("Variable")) {
			materials[0] = this.materials[type];
		} else {
			materials[1] = this.materials[type];
		}
		renderer.sharedMaterials = materials;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (LevelControl.levelControl() != null && LevelControl.levelControl().paused) {
			return;
		}
	
		spawnCounter += Time.deltaTime;
		
		// number of seconds between spawns
		var interval = spawnRate * 0.02f;
		
		if (spawnCounter >= interval) {
			spawnCounter -= interval;
			spawnPerson();
		}
	}
	
	void spawnPerson()
	{
		if (people.Count >= capacity) return;
		if (generatedPeopleTypes.Count() == 0) return;
	
		var p = Instantiate(personPrefab).GetComponent<Person>();
		p.transform.parent = transform;
		
		// generate
		p.setType(generatedPeopleTypes[Random.Range(0, generatedPeopleTypes.Count())]);
		
		// move to a random platform
		p.transform.position = transform.position;
		var destination = randomPlatformPosition();
		personTarget.transform.parent = transform;
		personTarget.transform.localPosition = destination;
		p.MoveTo(personTarget.transform.position);
		
		people.Add(p);
	}
	
	Vector3 randomPlatformPosition()
	{
		var platform = platforms[(int) (Random.value * platforms.Count())];
		return platform.localPosition + new Vector3(
			Random.Range(-0.5f, 0.5f) * platform.transform.localScale.x,
			Random.Range(-0.5f, 0.5f) * platform.transform.localScale.y,
			Random.Range(-0.5f, 0.5f) * platform.transform.localScale.z
		);
	}
	
	public void putBackPeople(List<Wagon> wagons)
	{
		for (int i = 0, total = wagons.Count; i < total; i++) {
			Wagon wagon = wagons[i];
			if (!wagon.type.HasValue) continue;
			for (int j = 0, passengers = wagon.passengers; j < passengers; j++) {
				Person p = Instantiate(personPrefab).GetComponent<Person>();
				p.setType(wagon.type.Value);
				p.transform.parent = transform;
				p.transform.position = wagon.mesh.transform.position;
				personTarget.transform.parent = transform;
				personTarget.transform.localPosition = randomPlatformPosition();
				p.MoveTo(personTarget.transform.position);
				people.Add(p);
				wagon.passengers--;
				wagon.updateCapacityMeter();
			}
			wagon.updateType(null);
		}
	}
	
	public void UnloadPeople(List<Wagon> wagons)
	{
		int total = 0;
		GetComponent<AudioSource>().clip = unloadClip;
	
		for (int i = 0, totalWagons = wagons.Count; i < totalWagons; i++) {
			Wagon wagon = wagons[i];
			if (wagon.type != type || wagon.type == null) continue;
			int passengers = wagon.passengers;

			for (int j = 0; j < passengers; j++) {
				Person p = Instantiate(personPrefab).GetComponent<Person>();
				p.setType(type);
				p.transform.parent = transform;
				p.transform.position = wagon.mesh.transform.position;
				p.MoveTo(transform.position, true);
				++total;
				Wagon target = wagon;
				var local = j;
				Dispatch.after(this, ((totalWagons - 1 - i) * 5 + j) / 40.0f, () => {
					GetComponent<AudioSource>().Play();
					if (target == null) return;
					var coin = Instantiate(coinPrefab);
					coin.transform.SetParent(target.transform, false);
					coin.transform.localPosition = target.seats[passengers - 1 - local].transform.localPosition;
					target.passengers--;
					target.updateCapacityMeter();
				});
			}
			wagon.updateType(null);
		}
		LevelControl.levelControl().didTransportPassengers(total, type);
	}
	
	public void stealPeople(Vector3 trainPosition, int count)
	{
		var numPeople = people.Count();
	
		for (int i = 0; i < count && people.Count() > 0; i++) {
			var person = people[0];
			people.RemoveAt(0);
			person.MoveTo(trainPosition, true);
			var wait = Random.Range(0, 100) / 200.0f;
			Dispatch.after(this, wait, () => {
				GetComponent<AudioSource>().Play();
			});
		}
	}
	
	public void MovePeople(Train train)
	{
		if (people.Count() == 0) return;
		
		GetComponent<AudioSource>().clip = loadClip;
		
		int majorityType = -1;
		if (train.type == null) {
			typeCounter[0] = 0;
			typeCounter[1] = 0;
			typeCounter[2] = 0;
			typeCounter[3] = 0;
			foreach(Person p in people) typeCounter[p.type]++;
			
			int highestValue = 0;
			for (int i = 0; i < 4; i++) {
				var value = typeCounter[i];
				if (value > highestValue) {
					majorityType = i;
					highestValue = value;
				}
			}
			train.setTrainType(majorityType);
		} else {
			majorityType = (int) train.type;
		}

		var movedPeople = new List<Person>();
		foreach(Person p in people) {
			if (p.type != train.type) continue;
			
			for (Wagon wagon = train; wagon != null; wagon = wagon.wagon) {
				if (wagon.passengers < wagon.capacity) {
					p.MoveTo(wagon.mesh.transform.position, true);
					wagon.passengers++;
					wagon.updateCapacityMeter();
					movedPeople.Add(p);
					var wait = Random.Range(0, 100) / 200.0f;
					Dispatch.after(this, wait, () => {
						GetComponent<AudioSource>().Play();
					});
					break;
				}
			}
		}
		
		people.RemoveAll(x => movedPeople.Contains(x));
	}
}
