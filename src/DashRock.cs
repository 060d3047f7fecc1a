/*
 * On a touch-down, raycasts from the main camera up to 50 units. At the first hit whose collider's
 * parent is tagged "NiuJiao", it shows both rocks, places dashRock at the touch point and kicks
 * both upward. Half a second later it hides them again. Start caches the rigidbodies and turns off
 * collisions between the rocks and the platform, and between the two rocks.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using DG.Tweening;

public class DashRock : MonoBehaviour {

	public Transform dashRock;
	public Transform rockTarget;
	public Transform cubeRock;
	public Transform platform;
	public float power = 10f;
	public float cubePower = 2f;
	Rigidbody rockRb;
	Rigidbody cubeRockRb;
	/// <summary>
	/// The shared sequence id lets a new touch cancel the pending hide from an earlier launch.
	/// </summary>
	string rockGoneTween = "rockgone";

	BoxCollider backWallCollider;


	void Start(){
		rockRb = dashRock.GetComponent<Rigidbody> ();
		cubeRockRb = cubeRock.GetComponent<Rigidbody> ();
		Physics.IgnoreCollision (dashRock.GetComponent<Collider> (), platform.GetComponent<Collider> ());
		Physics.IgnoreCollision (cubeRock.GetComponent<Collider> (), platform.GetComponent<Collider>());
		Physics.IgnoreCollision (cubeRock.GetComponent<Collider> (), dashRock.GetComponent<Collider>());
	}

	void Update(){

		Gesture gesture = EasyTouch.current;

		if ( gesture.type == EasyTouch.EvtType.On_TouchDown) {
			Ray ray = Camera.main.ScreenPointToRay (gesture.position);
			RaycastHit[] allHits = Physics.RaycastAll (ray, 50f);

			foreach (RaycastHit h in allHits) {
				
				if (h.collider.transform.parent != null && h.collider.transform.parent.tag == "NiuJiao") {
					// Projects the touch at rockTarget's depth, then pins y to the target's height
					// and jitters z by up to 0.3 either way.
					Vector3 worldPos = gesture.GetTouchToWorldPoint (rockTarget.position);
					worldPos.z += Random.Range (-0.3f, 0.3f);
					worldPos.y = rockTarget.position.y;
					// Killing the pending hide first gives each new launch its full 0.5 seconds on
					// screen.
					DOTween.Kill(rockGoneTween);
					dashRock.gameObject.SetActive (true);
					dashRock.position = worldPos;
					cubeRock.gameObject.SetActive (true);
					rockRb.AddForce (Vector3.up * power, ForceMode.Impulse);
					cubeRockRb.AddForce (Vector3.up * cubePower, ForceMode.Impulse);

					DOTween.Sequence().SetId(rockGoneTween).AppendInterval(0.5f).AppendCallback (()=>{
						cubeRock.gameObject.SetActive (false);
						dashRock.gameObject.SetActive (false);
						// Only cubeRock goes back to a fixed local pose, because dashRock is
						// repositioned at each launch.
						cubeRock.localPosition = new Vector3 (3f, -0.5f, 0f);
						cubeRock.localEulerAngles = Vector3.zero;
					});
					
					// Only the first matching hit launches rocks.
					break;
				}
			}
		}
	}
}
