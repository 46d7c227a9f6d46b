/*
 * Defines only empty Start and collision callbacks; its fields are never assigned here.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	private Controller controller;
    private int score;
	void Start () {
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
        
	}
}
