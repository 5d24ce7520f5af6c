/*
 * On enable, waits a quarter second and then loads the "SceneRestart" scene in single mode; Start
 * sizes a windowed 9:16 portrait screen and sets a static flag.
 */
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
public class SceneStartManager : MonoBehaviour {
   public static bool sceneStartHit = false;

   private System.Collections.IEnumerator SceneLoadRoutine(string sceneName, bool additive)
   {
       AsyncOperation async = SceneManager.LoadSceneAsync(sceneName,
           additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
       async.allowSceneActivation = false;
   
       while (!async.isDone)
       {
           // Progress stops at 0.9 while activation is held back, so dividing by 0.9 maps that
           // point to 1 and activation is then allowed.
           if (Mathf.Approximately(Mathf.Clamp01(async.progress / 0.9f), 1))
               async.allowSceneActivation = true;
           yield return null;
       }
   }

   private System.Collections.IEnumerator SceneRestartRoutine()
   {
        yield return new WaitForSeconds(0.25f);
        yield return SceneLoadRoutine("SceneRestart", false);
   }

   private void Start()
   {
       if (Screen.currentResolution.height < 1920 + 80 * 2)
       {
          // Shorter screens get 95% of the height less 80, e.g. 1080 tall gives a 534 by 950
          // window.
          float sum = (Screen.currentResolution.height - 80 )* 0.95f;
           Screen.SetResolution((int)((sum / 1920f) * (9f / 16f) * 1920f), (int)(sum), false);
       }
       else
       {
          Screen.SetResolution(1080, 1920, false);
       }
       sceneStartHit = true;
   }

   private void OnEnable()
   {
       StartCoroutine(SceneRestartRoutine());
   }
}
