/*
 * Restarts play by loading the currently active scene again by its name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReloadGame : MonoBehaviour
{
    public void ReloadGameAction()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
