using UnityEngine;
using System.Collections;

public class EnemyAttack : MonoBehaviour {

    private MainGUI col;
    public GameObject player;
	void Start () {
        col = GameObject.Find("Scripts").GetComponent<MainGUI>();
	}

    /// <summary>
    /// Ends the run when the chasing enemy touches the object named "Player": hop buttons are
    /// hidden, then the player is disabled after 0.2 s and GameOver follows 0.5 s later.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
		if (coll.gameObject.name == "Player")
		{
            player = coll.gameObject;
			col.sounds[2].Play();
			col.btnInGame[0].SetActive(false);
			col.btnInGame[1].SetActive(false);
			StartCoroutine(DestroyPlayer());
		}
		
    }

    IEnumerator DestroyPlayer()
    {
        yield return new WaitForSeconds(0.2f);
        player.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        col.GameOver();
    }
}
