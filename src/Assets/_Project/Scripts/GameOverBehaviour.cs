/*
 * Loads the Title scene in place of the current one when invoked.
 */
using UnityEngine.SceneManagement;

public class GameOverBehaviour : UnityEngine.MonoBehaviour
{
    public void OnBackToTitle()
    {
        SceneManager.LoadScene("Title", LoadSceneMode.Single);
    }
}
