/*
 * On Start, plays the character's Walk animation and scrolls camera and launcher sideways to the
 * waypoint's x, without any game or save setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelControlTest : MonoBehaviour
{
    public GameObject rolliCauli;
    public Transform rolliCauliTransform;
    public Transform launcherObject;
    public Transform cameraObject;
    public Transform waypoint;

    public Animator rolliCauliAnimator;
    public float cameraSpeed;
    private Vector3 launcherStartPosition;
    private Vector3 launcherTargetPosition;
    private Vector3 cameraStartPosition;
    private Vector3 cameraTargetPosition;
    private Vector3 rolliCauliStartPosition;
    private Vector3 rolliCauliTargetPosition;

    private IEnumerator sceneRoll;

    void Start()
    {
        // The Inspector value of rolliCauliAnimator is replaced here by the Animator found on
        // rolliCauli.
        rolliCauliAnimator = rolliCauli.GetComponent<Animator>();

        cameraStartPosition = cameraObject.position;
        cameraTargetPosition = new Vector3(waypoint.position.x, cameraStartPosition.y, cameraStartPosition.z);

        launcherStartPosition = launcherObject.position;
        launcherTargetPosition = new Vector3(waypoint.position.x, launcherStartPosition.y, launcherStartPosition.z);

        rolliCauliStartPosition = rolliCauliTransform.transform.position;
        rolliCauliTargetPosition = new Vector3(waypoint.position.x + 50, rolliCauliStartPosition.y, rolliCauliStartPosition.z);

        sceneRoll = screenCameraScroll();

        rolliCauliAnimator.Play("Walk");
        StartCoroutine(sceneRoll);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Moves both transforms by cameraSpeed * deltaTime per frame toward targets that take the
    /// waypoint's x but keep their own y and z. It runs while the camera is at or below that x.
    /// </summary>
    IEnumerator screenCameraScroll()
    {
        while (cameraObject.position.x <= cameraTargetPosition.x)
        {
            float step = cameraSpeed * Time.deltaTime; // calculate distance to move

            launcherObject.position = Vector3.MoveTowards(launcherObject.position, launcherTargetPosition, step);
            cameraObject.position = Vector3.MoveTowards(cameraObject.position, cameraTargetPosition, step);

            yield return null;
        }
    }

}
