/*
 * Loads the scene named Game, replacing the current scene, when EnterGameScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnterGame : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    public void EnterGameScene()
    {
        SceneManager.LoadScene("Game");
    }
}
