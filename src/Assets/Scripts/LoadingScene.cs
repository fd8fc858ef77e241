/*
 * Routes to the first real scene: after waiting one frame it loads "Game" if the first
 * DBManager.data record has ihavesaveddata equal to 1, otherwise "Main", asynchronously, yielding
 * every frame until the load completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    float progress;
 
    private IEnumerator Start()
    {
        if (DBManager.data[0].ihavesaveddata == 1)
        {
            yield return null;
            StartCoroutine(ChangeScene("Game"));
        }
        else
        {
            yield return null;
            StartCoroutine(ChangeScene("Main"));

        }
    }

  

    IEnumerator ChangeScene(string name)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(name);

        while (!async.isDone)
        {
            yield return true;
        }
    }

}
