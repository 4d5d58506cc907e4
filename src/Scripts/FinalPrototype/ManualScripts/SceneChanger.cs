/*
 * Loads the scene passed in, or sceneName when the argument is null or empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public string sceneName;

    public void ChangeScene(string scene)
    {
        SceneManager.LoadScene(string.IsNullOrEmpty(scene) ? sceneName : scene);
    }
}
