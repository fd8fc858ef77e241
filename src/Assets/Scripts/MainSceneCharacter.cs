/*
 * Keeps a menu character wobbling: enabling the object starts a coroutine that every half second
 * gives each joint of its SoftObject an impulse from GameManager.idlevec, looking up the
 * SoftObject on the same object if none was assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainSceneCharacter : MonoBehaviour
{
    public SoftObject softObj;
    
    IEnumerator UpdatingCoroutine()
    {

        if (softObj == null)
        {
            softObj = GetComponent<SoftObject>();
        }
        while (true)
        {

            IdleBounce();

            yield return new WaitForSeconds(0.5f);

        }
    }

    void OnEnable()
    {
        StartCoroutine(UpdatingCoroutine());
    }

    public void IdleBounce()
    {
        
        for (int a = 0; a < softObj.Joints.Count; a++)
        {
            softObj.Joints[a].Rigidbody2D.AddForce(GameManager.idlevec[a], ForceMode2D.Impulse);
        }
    }
}
