/*
 * Main-menu button handlers: one loads the fixed scene named in sceneName, and the other quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private string sceneName = "OutdoorsScene";
    public void LoadSceneAction()
    {
        SceneManager.LoadScene(sceneName);
    }
    public void QuitGameAction()
    {
        Application.Quit();
    }
}
