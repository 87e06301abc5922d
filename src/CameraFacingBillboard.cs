/*
 * Each frame aims the object's forward axis against targetCamera's up direction.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {

  public Camera targetCamera;

  void Update () {
    transform.LookAt(transform.position-targetCamera.transform.rotation * Vector3.up, Vector3.forward);  
  }
}
