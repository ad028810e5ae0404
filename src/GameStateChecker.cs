/*
 * Polls a set of panels each frame and tells GameStateManager whether any of them is active, but
 * only when that answer changes.
 */
using UnityEngine;

public class GameStateChecker: MonoBehaviour
{
    public GameObject[] gamePanels;

    /// <summary>
    /// Starts false, so nothing is sent until a panel first becomes active.
    /// </summary>
    private bool prevIsGameValue;
    void Update()
    {
        bool isGame = false;

        for (int i = 0; i < gamePanels.Length; i++)
        {
            if (gamePanels[i] != null && gamePanels[i].activeInHierarchy)
            {
                isGame = true;
            }
        }

        if (prevIsGameValue != isGame)
        {
            GameStateManager.Instance.SetGameSceneFlag(isGame);
            prevIsGameValue = isGame;
        }

    }
}
