/*
 * Turns its object each physics step to face a target on the horizontal plane, keeping its own
 * height; with no target set it uses the MainCamera-tagged object, or else any camera found.
 */
using UnityEngine;
using System;

public class LookAtHorizontal : MonoBehaviour
{
    public Transform cible;

    void Awake()
    {
        if (cible == null)
        {
            if (GameObject.FindGameObjectWithTag("MainCamera") != null)
            {
                cible = GameObject.FindGameObjectWithTag("MainCamera").transform;
            }
            else
            {
                Camera camera = (Camera) UnityEngine.Object.FindObjectOfType(typeof(Camera));
                if (camera != null)
                {
                    cible = camera.transform;
                }
            }
        }

    }

    void FixedUpdate()
    {
        if (cible != null)
        {
            transform.LookAt(new Vector3(cible.position.x, transform.position.y, cible.position.z));
        }
    }

}
