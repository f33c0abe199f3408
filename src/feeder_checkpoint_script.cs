using System.Collections.Generic;
using UnityEngine;

public class feeder_checkpoint_script : MonoBehaviour
{
	/// <summary>
	/// Each child's collider becomes a checkpoint in child order; index 0 is the start line, so
	/// order matters for lap counting.
	/// </summary>
	public void Awake () 
	{
		//list temp_checkpoint_list create
		List<Collider> temp_checkpoint_list = new List<Collider>();
		//for every object of "tf" type among transform of parent
		foreach (Transform tf in transform)
		{
			//add to list
			temp_checkpoint_list.Add(tf.collider);
		}
		//transform the list into an array for my checkpoint's checkpoints
		game_manager_script.checkpoints = temp_checkpoint_list.ToArray();
	}
}
