using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    private GameLogic gameLogic;
    public Text Text;

    // Start is called before the first frame update
    void Start()
    {
        gameLogic = FindObjectOfType<GameLogic>();
        Update();
    }

    void Update()
    {
        // Zero-padded to three digits, e.g. 7 shows as 007.
        Text.text = gameLogic.Score.ToString("000");
    }
}
