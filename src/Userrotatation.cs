/*
 * Lets the user spin TargetRotation about its own up axis by dragging horizontally, then lets it
 * coast after release. Each drag step turns the object at once and records the step in degrees. On
 * release the average of the last ten steps becomes a per-frame spin that Update decays toward
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserRotatation : MonoBehaviour 
{
    float m_fTime;

    public GameObject TargetRotation;
    Vector3 screenPoint;
    Vector3 StartDrag;
    /// <summary>
    /// Same Transform as TargetRotation's, so rotating it rotates the target directly.
    /// </summary>
    Transform oldTransform;
    bool bstart = false;
    bool bcandrag = false;

    float fRotationSpeed = 0;

    List<float> m_arRotationSpeed = new List<float>();

    void Start()
    {

    }

    void FixedUpdate()
    {
        m_fTime += Time.deltaTime;
    }

    void Update()
    {
        if(fRotationSpeed != 0)
        {
            TargetRotation.transform.RotateAround(TargetRotation.transform.position, TargetRotation.transform.up, fRotationSpeed);
            // Eases the spin toward zero, e.g. at 60 fps about 8% of the remaining speed is lost
            // per frame.
            fRotationSpeed += (0 - fRotationSpeed)* Time.deltaTime*5;
        }
    }

    void OnMouseDown()
    {
        m_arRotationSpeed.Clear();
        fRotationSpeed = 0;
        StartDrag = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        oldTransform = TargetRotation.transform;
        bstart = true;
    }

    void OnMouseDrag()
    {
        Vector3 newDrag = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

        Transform newTransfom = oldTransform;
        // Horizontal movement as a fraction of screen width; a full width equals one turn, e.g. 54
        // pixels on a 1080 screen gives -18 degrees.
        float rX = (newDrag.x - StartDrag.x) / Screen.width;
      
        StartDrag = newDrag;
        float deg = -rX * 360;
        m_arRotationSpeed.Add(deg);
        
        
        newTransfom.RotateAround(TargetRotation.transform.position, TargetRotation.transform.up, deg);

        TargetRotation.transform.rotation = newTransfom.rotation;
        
		// Keeps only the last ten steps, so the release speed reflects the end of the drag.
		while( m_arRotationSpeed.Count > 10)
		{
        	m_arRotationSpeed.RemoveAt(0);
		}
    }

    void OnMouseUp()
    {
        bcandrag = false;
        bstart = false;
        if (m_arRotationSpeed.Count > 0)
        {
            fRotationSpeed = 0;

            foreach(float degRotate in m_arRotationSpeed)
            {
                fRotationSpeed += degRotate;
            }
            // Averaged step in degrees, applied once per frame by Update.
            fRotationSpeed = fRotationSpeed / m_arRotationSpeed.Count;
        }
    }

    public void ResetRotate()
    {
        TargetRotation.transform.rotation = Quaternion.Euler(Vector3.zero);

    }

}
