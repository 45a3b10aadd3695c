/*
 * Spawns mobs in timed waves at free spawn points. Awake caches the SpawnPoint component of every
 * object tagged SpawnPoint and sums numOfMob over all waves, logging when there are fewer points
 * than that sum. Start stamps each wave's timer. Update runs only while the stage state is Start
 * and fires each wave whose interval has elapsed: GetRandomPoint picks distinct unused points, and
 * each point gets a random prefab from mobs, subject to StartStage.CanSpawnMob.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnWave : MonoBehaviour {
	[System.Serializable]
	public class WaveProperty
	{
		public float timeToSpawn;
		public int numOfMob;
		
		/// <summary>
		/// Time of the wave's last firing; Update compares Time.time minus this against
		/// timeToSpawn.
		/// </summary>
		private float lastProcessedTime;
		
		public void SetLastProcessedTime(float value)
		{
			this.lastProcessedTime = value;
		}
		
		public float GetLastProcessedTime()
		{
			return this.lastProcessedTime;
		}
	};
	
	public WaveProperty[] waves;
	public GameObject[] mobs;
	public GameObject spawnEffect;
	
	private int spawnPointCount;
	private int totalNumOfMobs;
	
	private SpawnPoint[] spawnPointScripts;
	
	private void Awake()
	{
		GameObject[] spawns = GameObject.FindGameObjectsWithTag("SpawnPoint");
		this.spawnPointCount = spawns.Length;
		
		if(spawns.Length > 0) {
			this.spawnPointScripts = new SpawnPoint[spawns.Length];
			for(int i=0; i<spawns.Length; i++) {
				this.spawnPointScripts[i] = spawns[i].GetComponent<SpawnPoint>();
			}
		}
		else {
			Debug.Log("No spawnPoints!");
		}
		
		this.totalNumOfMobs = 0;
		for(int i = 0; i < this.waves.Length; i++)
		{
			this.totalNumOfMobs += this.waves[i].numOfMob;
		}
		
		if(this.spawnPointCount < this.totalNumOfMobs)
		{
			Debug.Log("Wave: Not enough spawnPoint: (" + this.spawnPointCount + ") against numOfMobs : (" + this.totalNumOfMobs + ")");
		}
	}

	// Use this for initialization
	private void Start () {
		foreach(WaveProperty waveProp in this.waves)
			{
			waveProp.SetLastProcessedTime(Time.time);
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if(StartStage.stageState != StartStage.StageState.Start) {
			return;
		}
		
	 	if(this.spawnPointCount > 0) {
			foreach(WaveProperty waveProp in this.waves)
			{
				// The timer resets even when no point is free, so a wave with timeToSpawn 5 that
				// finds every point busy waits another 5 seconds.
				if(((Time.time - waveProp.GetLastProcessedTime()) >= waveProp.timeToSpawn) && (waveProp.numOfMob > 0))
				{	
					int[] randomPoints = GetRandomPoint(waveProp.numOfMob);
					
					if(randomPoints.Length > 0) {
						for(int i=0; i<randomPoints.Length; i++) {
							int randomIndex = Random.Range(0, this.mobs.Length);
							
							if(randomPoints[i] >= 0 && this.spawnPointScripts[randomPoints[i]] && StartStage.CanSpawnMob()) {
								this.spawnPointScripts[randomPoints[i]].Use(this.mobs[randomIndex]);
							}
						}
					}
					
					waveProp.SetLastProcessedTime(Time.time);
				}
			}
		}
	}
	
	private int[] GetRandomPoint(int num)
	{
		// Slots start at -1, which Update skips; with 3 mobs asked and only point 2 free, the
		// result is {2, -1, -1}.
		int[] points = new int[num];
		
		for(int i = 0; i < num; i++)
		{
			points[i] = -1;
		}
		
		List<int> unusedSpawnPoints = new List<int>(this.spawnPointCount);
		for(int i = 0; i < this.spawnPointScripts.Length; i++) {
			if(!this.spawnPointScripts[i].GetStatus()) {
				unusedSpawnPoints.Add(i);
			}
		}
		
		if(unusedSpawnPoints.Count > 0) {
			// Removing each chosen index from the list keeps the picks distinct.
			for(int i = 0; i < num && unusedSpawnPoints.Count > 0; i++) {
				int randomIndex = Random.Range(0, unusedSpawnPoints.Count);
				if(randomIndex >= 0) {
					points[i] = unusedSpawnPoints[randomIndex];
					unusedSpawnPoints.RemoveAt(randomIndex);
				}
			}
		}
		
		return points;
	}
}
