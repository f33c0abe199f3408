using UnityEngine;

//The data available for every truck
[System.Serializable]
public class truckClass
{
	public GameObject truck;
	public string Name = "noName";
	public int rank=-1;
	public int lap=0;
	public int curvePoint=0;
	public float curvePointDist= -1;
	/// <summary>
	/// Starts high so that the first real lap becomes the best lap.
	/// </summary>
	public float bestLap=1000000;
	public float totalTime;
	public int points;
	public int totalPoints;
}

//The data available for every opposing truck
[System.Serializable]
public class opposant
{
	public string Name = "noName";
	public Material colori;
	public int pts;
}
