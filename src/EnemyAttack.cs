/*
 * When an object named Player hits this enemy, it plays the hit sound and hides both hop buttons.
 * After 0.2 s it deactivates the player, and 0.5 s later it calls MainGUI.GameOver.
 */
using UnityEngine;
using System.Collections;

public class EnemyAttack : MonoBehaviour {

    private MainGUI mainGui;
    public GameObject player;
	void Start () {
        mainGui = GameObject.Find("Scripts").GetComponent<MainGUI>();
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
		if (coll.gameObject.name == "Player")
		{
            // Stored so the delayed coroutine can deactivate it.
            player = coll.gameObject;
			mainGui.sounds[2].Play();
			mainGui.btnInGame[0].SetActive(false);
			mainGui.btnInGame[1].SetActive(false);
			StartCoroutine(DestroyPlayer());
		}
		
    }

    IEnumerator DestroyPlayer()
    {
        yield return new WaitForSeconds(0.2f);
        player.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        mainGui.GameOver();
    }
}
