using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the loading screen and loads a scene.
/// </summary>
public class LoadingScreenControlller : MonoBehaviour
{
    public GameObject loadingScreen;

    public void StartLoading(int _sceneIndex, bool _showScreen)
    {
        if (_showScreen)
            loadingScreen.SetActive(true);
        SceneManager.LoadScene(_sceneIndex);
    }
}
