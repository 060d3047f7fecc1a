/*
 * Tilts its transform each physics step from the device gravity vector. The vector, with Z
 * flipped, is turned into pitch and yaw angles. Once either angle moves more than 5 degrees from a
 * stored baseline, the rotation follows the difference from that baseline. The difference is
 * clamped to ±40, scaled by rotateAmplitude and smoothed with slerp.
 */
using UnityEngine;

public class GravitySensorForJinbo : MonoBehaviour {
	private float x;
	private float y;
	private float gx;
	private float gy; 
	private Vector3 g; 			//一个陀螺仪的数据结构体备用
	private const float lowPassFilterFactor = 0.2f ; 
	public float rotateAmplitude = 1;


	private bool gyroEnabled = true;    //陀螺仪是否起作用

	bool b_gyro_Rotation = true;

	// Use this for initialization
	void Start () {

		b_gyro_Rotation = false;
		if(Application.platform == RuntimePlatform.Android){
			Input.gyro.enabled = true; 					//陀螺仪是否起作用
		}
		
	}
	
	// Update is called once per frame
	void FixedUpdate() {
	
		Vector3 g_temp;
		g_temp = Input.gyro.gravity ;

		g_temp = new Vector3(g_temp.x, Input.gyro.gravity.y, -Input.gyro.gravity.z) ; 
		//陀螺仪的Z方向需要反向，因为陀螺仪和unity引擎之间的z轴方向相反
		if( Vector3.Angle(g, g_temp) > 1.0f )     //筛掉噪音数据
			g = g_temp ; 

		// If any component is exactly zero, both angles become 0.
		if(g.x != 0 && g.y != 0 && g.z != 0)
		{
			// Example with g=(0.5,-0.5,-0.7071), magnitude 1: x = asin(-0.5) = -30 and y =
			// -asin(0.5) = -30.
			x = Mathf.Asin(g.y / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;
			y = - Mathf.Asin(g.x / Mathf.Sqrt(g.x * g.x + g.y * g.y + g.z * g.z)) * 180 / Mathf.PI;
		}//通过传感器数据获得rotate的欧拉角
		else{
			x = 0;
			y = 0;
		}

		// While detached, the baseline tracks the current angles, so the difference is zero when
		// following resumes.
		if(!gyroEnabled){
			gx = x;
			gy = y;
			return;
		}
		if(b_gyro_Rotation ){
			Quaternion rot = Quaternion.Euler(ClampAngle(x-gx), ClampAngle(y-gy), transform.rotation.eulerAngles.z) ; 
			transform.rotation = 	Quaternion.Slerp(transform.rotation, rot, lowPassFilterFactor) ;    //用球面插值函数使转动不是那么剧烈
		}
		else{
			b_gyro_Rotation = GyroRotation();
		}
	}

	public void AttachGyro(){
		gyroEnabled = true;
	}

	public void DetachGyro(){

		gyroEnabled = false;
		b_gyro_Rotation = false;
	}

	bool GyroRotation(){		//筛掉噪音数据
		// Following starts only after a move of more than 5 degrees. The baseline then stays fixed
		// at that reading.
		if((Mathf.Abs(x - gx) > 5 || Mathf.Abs(y - gy) > 5)){
			gx = x;
			gy = y;
			return true;
		}
		return false;
	}
	
	float ClampAngle (float angle)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;

		// Example: a difference of 55 becomes 40, then 40 × rotateAmplitude 1 = 40.
		if(angle>40)
			angle = 40;
		else if(angle < -40){
			angle = -40;
		}
		
		return angle*rotateAmplitude;
	}
	

}
