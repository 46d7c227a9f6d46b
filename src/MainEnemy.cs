/*
 * A chasing enemy that hops along the x positions queued in Controller.enemyList. Each
 * MainEnemyControl call bounces and animates mainEnemy[1], tweens mainEnemy[0] to the front queued
 * x over 0.4 s, and removes that entry. It runs every second from Start and also on Controller
 * hops while isMainEnemyStart is false; trigger tags set that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainEnemy : MonoBehaviour {

    public List<GameObject> mainEnemy;
    public Sprite defaultSprite;
    private MainGUI mainGui;
    private Controller controller;
    /// <summary>
    /// Set by the MainEnemyFalse and MainEnemyTrue triggers; Controller reads it before advancing
    /// the enemy on a hop.
    /// </summary>
    public bool isMainEnemyStart;
    void Awake()
    {

        mainGui = GameObject.Find("Scripts").GetComponent<MainGUI>();
        controller = GameObject.Find("Player").GetComponent<Controller>();
    }

	// Use this for initialization
	void Start () {
        // Advances once per second, starting 1 s after Start.
        InvokeRepeating("MainEnemyControl", 1, 1);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "MainEnemyFalse")
        {
            isMainEnemyStart = false;
        }
        if (other.tag == "MainEnemyTrue")
        {
            isMainEnemyStart = true;
        }

    }

    public void MainEnemyControl()
    {
        mainEnemy[1].rigidbody2D.velocity = new Vector2(0, 3.5f);
        mainEnemy[1].GetComponent<UI2DSpriteAnimation>().enabled = true;
        // enemyList must be non-empty here, because indexing [0] on an empty List throws.
        TweenPosition.Begin(mainEnemy[0], 0.4f, new Vector3(controller.enemyList[0], 0, 0));
        controller.enemyList.Remove(controller.enemyList[0]);
    }

    public void StopAnim()
    {
        mainEnemy[1].GetComponent<UI2DSpriteAnimation>().enabled = false;
        mainEnemy[1].GetComponent<UI2DSprite>().nextSprite = defaultSprite;
    }
}
