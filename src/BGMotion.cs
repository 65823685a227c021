/*
 * Spins the object about its local Z axis every frame and, unless simple is set, pulses its scale,
 * with ChangeScale flipping between growing and shrinking every two seconds.
 */
using UnityEngine;

public class BGMotion : MonoBehaviour {

	private Transform thisTransform;
	public float degreesPerSec = 360.0f;
	private Vector3 changeScaleSmall = new Vector3(-0.003F, -0.003f, -0.003f);
	private Vector3 changeScaleBig = new Vector3(0.003F, 0.003f, 0.003f);
	private Vector3 valueScale;
	public bool simple;
	private bool scale;

	void Start ()
	{
		thisTransform = transform;	
		Invoke("ChangeScale", 2f);
	}
	
	void Update () {
		var degreesToAdd = this.degreesPerSec * Time.deltaTime;
		var z = this.thisTransform.localRotation.eulerAngles.z;
		this.thisTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, z + degreesToAdd));
		
		if(simple == false){            
            // valueScale is zero until the first ChangeScale call, two seconds after Start, so the
            // scale holds still until then.
            thisTransform.localScale += valueScale;
        }

    }

	void ChangeScale()
	{
		if(scale == true)
		{
			valueScale = changeScaleSmall;
		}else{
			valueScale = changeScaleBig;
		}
		scale =! scale;
		Invoke("ChangeScale", 2f);
	}
}
