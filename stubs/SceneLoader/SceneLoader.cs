// Stand-in for the scene loader package: loads a scene through SceneManager, and finds the
// scene's loader.
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour
{
    public void LoadLevel(string level)
    {
        SceneManager.LoadScene(level);
    }
}

public static class bl_SceneLoaderUtils
{
    public static bl_SceneLoader GetLoader
    {
        get { return Object.FindObjectOfType<bl_SceneLoader>(); }
    }
}
