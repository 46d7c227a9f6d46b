/*
 * Destroys anything that collides with it, except an object named Base.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D coll)
	{
       
        if (coll.gameObject.name != "Base")
        {
            Destroy(coll.gameObject);
        }
	}
}
