/*
 * Each frame, places a 3D model where a 2D target appears on screen. It maps the target through
 * the 2D camera's viewport into the 3D camera's world at depth zViewpointAxis, then adds offset in
 * local space. Update does nothing until trigger is on and both cameras, target and model are all
 * set. The Set methods turn trigger on, and Init does not.
 */
using UnityEngine;


public class UI3DFollowTarget : MonoBehaviour {

    public Vector3 offset;
    public Transform model;
    public float zViewpointAxis;

    public Transform target;
    public Camera cmr2d;    
    public Camera cmr3d;
    
    private bool trigger = false;

    void Awake()
    {        
        if (model == null)
        {
            // With no model assigned, this object itself is moved.
            model = transform;
        }        
    }

    public void Set3D(Camera cmr3d)
    {
        this.cmr3d = cmr3d;
        trigger = true;
    }
	
    public void Set2D(Camera cmr2d)
    {
        this.cmr2d = cmr2d;
        trigger = true;	
    }

    public void SetTarget(Transform target)
    {
        trigger = true;
        this.target = target;
    }
	
    public void FollowOnOff(bool on)
    {
        if (model)
        {
			model.gameObject.SetActive(on);
			// Showing or hiding the model also starts or stops following; with no model, following
			// stays off.
			trigger = on;
        }
        else
        {					
            trigger = false;        
        }  
    }
	
	public void Init(Camera cmr2d, Camera cmr3d, Transform model)
	{
		this.cmr2d = cmr2d;
		this.cmr3d = cmr3d;
		this.model = model;	
		
		if (!target)
		{
			target = transform;
		}
	}

    void Update()
    {
        if (!trigger || !cmr2d || !cmr3d  || !target || !model)
            return;
				
        if (!cmr3d.enabled)
            cmr3d.enabled = true;

        // Viewport coordinates run 0 to 1 on both cameras, so the point keeps the same relative
        // screen spot even if the two cameras differ.
        Vector3 point = cmr2d.WorldToViewportPoint(target.position); // point.z 和相机的距离
        Vector3 worldPos = cmr3d.ViewportToWorldPoint(new Vector3(point.x, point.y, zViewpointAxis));

        model.position = worldPos;
		Vector3 lp = model.localPosition;
		
		// The offset is added after the world placement, so it is measured in the model's parent
		// space.
		model.localPosition = lp + offset;
    }
}
