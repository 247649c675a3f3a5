/*
 * Loads the Game scene in place of the title when invoked.
 */
using UnityEngine.SceneManagement;

public class TitleBehaviour : UnityEngine.MonoBehaviour
{
    public void OnStart()
    {
        SceneManager.LoadScene("Game", LoadSceneMode.Single);
    }
}
