using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a level until EndLevelWithResult, then loads the scene again for the next level; keeps
/// across loads and holds the game's one random source.
/// </summary>
public class GameController : MonoBehaviour {
    public int LevelNum = 1;
    public float NextLevelDelay = 2f;
    public System.Random rand = new System.Random();

    [HideInInspector]
    public bool IsGameShuttingDown = false;

    private bool running = true;
    private bool won = false;

    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    public bool isGameRunning() {
        return running;
    }

    public bool isGameAlreadyWon() {
        return won;
    }

    public void EndLevelWithResult(bool win) {
        // A level ends once; later results wait for the next level.
        if (!running) { return; }
        running = false;
        won = win;
        if (win) {
            LevelNum++;
        }
        Invoke("LoadNextLevel", NextLevelDelay);
    }

    private void LoadNextLevel() {
        Application.LoadLevel(Application.loadedLevel);
    }

    void OnLevelWasLoaded(int level) {
        won = false;
        running = true;
    }

    void OnApplicationQuit() {
        IsGameShuttingDown = true;
    }

    public T RemoveFromAtRandom<T>(List<T> list) {
        int i = rand.Next(list.Count);
        T item = list[i];
        list.RemoveAt(i);
        return item;
    }
}
