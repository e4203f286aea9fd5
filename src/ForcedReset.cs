/*
 * Reloads the first currently loaded scene, by name, on the frame the "ResetObject" cross-platform
 * button goes down.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
// Require a GUITexture component
[RequireComponent(typeof(GUITexture))]
public class ForcedReset : MonoBehaviour
{
    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).name);
        }
    }
}
