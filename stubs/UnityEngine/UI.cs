// plain stand-in for Unity's engine, written from the scripts' calls: the UI image and the scene manager
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
        public float alpha = 1; //nothing is drawn: CrossFadeAlpha sets it, the host prints it

        /// <summary>
        /// Sets alpha at once and ignores duration, unlike Unity, which fades over time.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName; //loaded at the end of the frame
    }
}
