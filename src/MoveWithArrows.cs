/*
 * Moves the object along its own local axes while the configured keys are held, at speed units per
 * second.
 */
using UnityEngine;

public class MoveWithArrows : MonoBehaviour {
    public float speed = 1f;
    public KeyCode Right = KeyCode.RightArrow;
    public KeyCode Left = KeyCode.LeftArrow;
    public KeyCode Down = KeyCode.DownArrow;
    public KeyCode Up = KeyCode.UpArrow;

    void Start () {
    }

    void Update () {
        // Each key is checked on its own, so diagonals combine and opposite keys held together
        // cancel out; deltaTime keeps the motion independent of frame rate.
        if (Input.GetKey(Right)) {
            transform.Translate(new Vector3(speed * Time.deltaTime, 0, 0));
        }

        if (Input.GetKey(Left)) {
            transform.Translate(new Vector3(-speed * Time.deltaTime, 0, 0));
        }

        if (Input.GetKey(Down)) {
            transform.Translate(new Vector3(0, -speed * Time.deltaTime, 0));
        }

        if (Input.GetKey(Up)) {
            transform.Translate(new Vector3(0, speed * Time.deltaTime, 0));
        }
    }
}
