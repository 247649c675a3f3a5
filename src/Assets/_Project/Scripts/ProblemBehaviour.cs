/*
 * Per-problem settings that GameLogic reads: the intro, timeout and win cutscenes, plus the camera
 * background colour.
 */
using UnityEngine;

public class ProblemBehaviour : MonoBehaviour
{
    public Cutscene IntroCutscene;
    public Cutscene TimeoutCutscene;
    public Cutscene GenericWinCutscene;

    public GameObject MainScene;

    public Color BackgroundColor = new Color(0.4339623f, 0.4339623f, 0.4339623f);
}
