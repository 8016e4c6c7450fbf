/*
 * Shakes the camera around where it stood at Start: CameraShake arms a countdown, and each Update
 * offsets the camera randomly within shakeAmount of that spot until time runs out, then snaps it
 * back.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
    public float shakeAmount = 0.7f;
    float shakeDuration;
    Vector3 initialPosition;

	// Use this for initialization
	void Start () {
        initialPosition = transform.position;
	}
	
    public void CameraShake(float duration, float amount = 0.7f) {
        shakeAmount = amount;
        // A running shake keeps its duration, but its amplitude is replaced.
        if (shakeDuration <= 0) {
            shakeDuration = duration;
        }
    }
	// Update is called once per frame
	void Update () {
        if(shakeDuration > 0) {
            Vector3 pos = Random.insideUnitCircle * shakeAmount;
            pos.z = 0;
            transform.position = initialPosition + pos;
            shakeDuration -= Time.deltaTime;
        } else {
            transform.position = initialPosition;
            shakeDuration = 0;
        }
	}
}
