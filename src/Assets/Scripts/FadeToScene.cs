using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeToScene : MonoBehaviour
{
    /// <summary>
    /// Run through StartCoroutine; the scene needs an object named "FadePanel" with an Image.
    /// </summary>
    public static IEnumerator FadeTo(string SceneName) //start coroutine 
    {
        //get image component of fade panel in scene
        Image fadeMask = GameObject.Find("FadePanel").GetComponent<Image>();


        float fadeTime = 0.25f; //fade time

        fadeMask.CrossFadeAlpha(1,fadeTime,false); //fade in the mask image to black
        // Waits the same fadeTime so the load happens once the panel is opaque.
        yield return new WaitForSeconds(fadeTime); //delay waiting for fade
        SceneManager.LoadScene(SceneName); //load next scene


    }
}
