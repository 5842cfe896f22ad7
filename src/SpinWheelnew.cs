/*
 * Spins the object about z to a slot chosen by a drawn digit, easing through whole turns with an
 * animation curve, then snapping to the exact target angle.
 */
using UnityEngine;
 using System.Collections;
using System.Collections.Generic;

 public class SpinWheelnew : MonoBehaviour 
 {  
	 public List<int> prize;  
	 public List<AnimationCurve> animationCurves;  
	 
	 public bool plus = true;  
	 private float anglePerItem; 
	 public int randomTime;  
	 private int itemNumber;  
	 public int[] gameItemNumber; 
	 public int temp;  
	 private float maxAngle;
	public float swNum;

	void Start()
	{
		// For example, 8 prizes give 45 degrees per slot.
		anglePerItem = 360f / prize.Count;
	}

	void WheelSpin() {
		
	}


  	public void startRotation(string number, int wheelIndex)
  	{   
		  // The drawn digit picks which entry of gameItemNumber is the target slot.
		  itemNumber = gameItemNumber[int.Parse(number)];
		  
		  if(plus)
		  {
			  // With randomTime 3 and slot 2 at 45 degrees: 1080 + 90 = 1170.
			  maxAngle = 360 * randomTime + itemNumber*anglePerItem;
		  }
		  else
		  {
			  // Negative turns reverse the direction; the slot offset stays positive.
			  maxAngle = -360 * randomTime + itemNumber*anglePerItem;
		  }
		  
		StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle,number,wheelIndex));
		
 	}   

	public void startRotationImmediate(string number, int wheelIndex)
  	{                                         

		itemNumber = gameItemNumber[int.Parse(number)];

		if(plus)
		{
			maxAngle = 360 * randomTime + itemNumber*anglePerItem;
		}
		else
		{
			maxAngle = -360 * randomTime + itemNumber*anglePerItem;
		}

		// Zero duration skips the loop, so the wheel jumps straight to the target.
		StartCoroutine(SpinTheWheel(0, maxAngle,number,wheelIndex));

    }  
	
	private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
  	{
	  float timer = 0.0f;
	  float startAngle = transform.eulerAngles.z;
	  // Makes the motion relative, so the end angle equals the requested target.
	  maxAngle -= startAngle;

	  int animationCurveNumber = 0;
	  while (timer < time) 
	   {
	   //to calculate angle
	   float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
	   transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
	   timer += Time.deltaTime;
		yield return 0; 
	   }
	   // The loop rarely ends exactly at time, so the exact target is set last.
	   transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
	}
}
