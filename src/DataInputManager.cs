/*
 * Reads the platform's balance input and derives the platform's half sizes and the trunk's centre
 * of mass from the headset, serving them to DataOutputManager and SequenceManager through the
 * static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolviraDevelopment.PlatformPackage.StaticVR;

public class DataInputManager : MonoBehaviour
{
    public static DataInputManager instance;
    public float StaticVRHalfWidth { get; private set; }
    public float StaticVRHalfLength { get; private set; }

    [SerializeField] public Transform MainCamera = null;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private IEnumerator Start()
    {
        // Waits for the end of the first frame before reading the model sizes, so both half sizes
        // stay 0 until then; e.g. size x 600 and gap x 200 give (600+200)/2000 = 0.4.
        yield return new WaitForEndOfFrame();
        StaticVRHalfWidth = (StaticVR_ModelInfo.motionVRSize.x + StaticVR_ModelInfo.staticVRGap.x) / 2000;
        StaticVRHalfLength = StaticVR_ModelInfo.motionVRSize.y / 2000;
    }

    public Vector2 GetCurrentPosition(bool smooth)
    {
        return StaticVR_Manager.Input.GetAxis(smooth);
    }

    public Vector3 GetCoGFromHeadset()
    {
        //center of mass of the trunk, estimated from the headset position
        return Vector3.Lerp(Vector3.zero, MainCamera.position, 0.5527f);
    }
}
