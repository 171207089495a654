/*
 * Startup and gym loads show the load screen and replace the current scene once it first emits.
 * The minigames scene loads additively with no load screen.
 */
using UniRx;
using UnityEngine.SceneManagement;

public static class SceneHelper {
    public static void LoadStartup() {
        Singleton<ServiceLocator>.Instance.GetService<ILoadScreen>().Show().Take(1).Subscribe((_) => {
            SceneManager.LoadScene("_Startup");
        });
    }

    public static void LoadGameScene() {
        Singleton<ServiceLocator>.Instance.GetService<ILoadScreen>().Show().Take(1).Subscribe((__) => {
            SceneManager.LoadScene("_Gym");
        });
    }

    public static void LoadMinigamesScene() {
        SceneManager.LoadScene("_Minigames", LoadSceneMode.Additive);
    }
}
