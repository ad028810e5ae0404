using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the score of the current level, the swipe hints and the end panels. The level's score is
/// added to the saved points (PlayerPrefs "scores") once, on the first Lose or Win.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public int ScoresOnCurrentLevel;

	public Text TextScores;

	public GameObject swipeUpHint;
	public GameObject swipeDownHint;

	public GameObject losePanel;
	public GameObject winPanel;

	private bool scoresSaved;

	private void Awake()
	{
		instance = this;
	}

	public void UpdateScores()
	{
		TextScores.text = ScoresOnCurrentLevel.ToString();
	}

	public void SwipeUp(bool show)
	{
		swipeUpHint.SetActive(show);
	}

	public void SwipeDown(bool show)
	{
		swipeDownHint.SetActive(show);
	}

	public void Lose()
	{
		losePanel.SetActive(true);
		SaveScores();
	}

	public void Win()
	{
		winPanel.SetActive(true);
		SaveScores();
	}

	private void SaveScores()
	{
		if(scoresSaved)
		{
			return;
		}
		scoresSaved = true;
		PlayerPrefs.SetInt("scores", PlayerPrefs.GetInt("scores", 0) + ScoresOnCurrentLevel);
	}
}
