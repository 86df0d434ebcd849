using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the end of a run and changes scenes for the level buttons and the end panels.
/// </summary>
public class GameMenu : MonoBehaviour {
    public static GameMenu Instance;

    public GameObject winPanel;
    public GameObject losePanel;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Shows the win or the lose panel and stops the run, so GameManager does not end it again each frame.
    /// </summary>
    public void OnEnd(bool win, int score, int gold, int nextLevel) {
        (win ? winPanel : losePanel).SetActive(true);
        Time.timeScale = 0;
    }

    public void LoadScene(string sceneName) {
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneName);
    }
}
