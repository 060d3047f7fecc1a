/*
 * Spawns persimmon objects while the camera is swiped across the scene, and removes them once they
 * fall below the ground. Update turns the first touch's horizontal movement into axisX. On release
 * it tweens axisX down to zero, so LateUpdate keeps testing the spawn rules while the value
 * decays. ThrowPersimmon and DropPersimmon spawn only inside narrow camera position and speed
 * windows. Each is gated by throwAgain or dropAgain, which JudgeAndDestroy reopens once num
 * objects have been destroyed. Spawned objects are parented here, so BroadcastMessageToAllChilds
 * reaches them.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Fan;


public class PersimmonDrop : MonoBehaviour {

    //获取相机对象
    public GameObject mCamera;
    //获得mCamera的Transform
    private Transform mCameraTR;

    //获取相机x轴移动方向
    private float axisX;

    //定义随机出现的柿子数量
    public int num;
    //定义柿子预制体
    public GameObject shiziPrefab;
    //设置生成区域
    public Vector2 dropArea;

    //判断是否需要继续拖拽
    private bool isInertia;

    //存取随机出现柿子的数组
    public GameObject[] Persimmons;

    //判断消除了多少个柿子
    private int destroyPersimmons;

    //是否需要扔出
    private bool throwAgain;
    /// <summary>
    /// dropAgain guards the batch of num dropped objects and throwAgain guards the single object in
    /// slot 0; both start true and are set true again only by JudgeAndDestroy.
    /// </summary>
    private bool dropAgain;
    /// <summary>
    /// Set true each time a full batch has been cleared; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool gravitySensorEnabled;
    private void Start ()
    {
        mCameraTR = mCamera.GetComponent<Transform>();

        // Sized by num, so num must be at least 1: slot 0 holds the thrown or first dropped object
        // and slots 1 to num-1 hold the rest of the drop.
        Persimmons = new GameObject[num];
        destroyPersimmons = 0;

        throwAgain = true;
        dropAgain = true;
    }
    private void Update()
    {
        JudgeAndDestroy();

        //获得手机触碰屏幕数量
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            //当手指触碰屏幕时
            if (touch.phase == TouchPhase.Began)
            {
                //停止相机惯性滑动
                isInertia = false;
                // Kills the decay tween by its id, so a new touch takes over axisX at once.
                DOTween.Kill("isInertia");
                axisX = 0;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Scaled and negated per-frame finger movement; e.g. a 10-pixel move to the right
                // gives axisX = -0.03, inside the ±0.05 spawn windows, while a 20-pixel move gives
                // -0.06 and spawns nothing.
                axisX = -Input.GetTouch(0).deltaPosition.x * 0.003f;
                ThrowPersimmon();
                DropPersimmon();
            }
            //当手指离开屏幕时
            if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                //相机向前惯性
                if (mCameraTR.position.x > 0)
                {
                    // Inertia only starts when the camera lies strictly between 0 and the
                    // ScrollCamera's scrollDistance.
                    if (mCameraTR.position.x < mCamera.GetComponent<ScrollCamera>().scrollDistance)
                    {
                        isInertia = true;
                        // Eases axisX from its last swipe value to exactly 0 over 2.5 seconds, so
                        // even a fast swipe passes through the small-speed spawn windows while
                        // LateUpdate calls the spawners.
                        DOTween.To(() => axisX, x => axisX = x, 0, 2.5f).SetId("isInertia");
                    }
                }
            }
        }
        
    }
    private void LateUpdate()
    {
        //如果相机相机惯性向前
        if (isInertia)
        {
            //如果axisX等于0停止相机惯性
            if (axisX == 0)
            {
                // The tween ends on exactly 0, which is what clears the flag.
                isInertia = false;
            }

            ThrowPersimmon();
            DropPersimmon();
        }
    }
    
    private void ThrowPersimmon()
    {
        // Throw window just before the drop area; e.g. with dropArea (10, 20), camera x must be in
        // [6, 9] and axisX in (0, 0.05).
        if (mCameraTR.position.x >= dropArea.x - 4 && mCameraTR.position.x <= dropArea.x - 1)
        {
            if (axisX < 0.05f && axisX > 0 && throwAgain == true)
            {
                
                throwAgain = false;
              
                Quaternion dropRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));

                // Spawned 5 units to the positive-x side of the camera, then pushed back toward it
                // with a -200 x force.
                GameObject  p = Instantiate(shiziPrefab, new Vector3(mCameraTR.position.x + 5, -1.5f, 1), dropRotation);
                
                p.transform.SetParent(transform);

                // Only slot 0 tracks the thrown object, so JudgeAndDestroy counts it together with
                // the drop batch.
                Persimmons[0] = p;

                p.GetComponent<Rigidbody>().AddForce(new Vector3(-200, 0, 0));
            }
        }
        
        // Mirror window past the far edge, e.g. [21, 24] for dropArea (10, 20), with negative
        // axisX and the object thrown from the negative-x side.
        if (mCameraTR.position.x >= dropArea.y + 1 && mCameraTR.position.x <= dropArea.y + 4)
        {
            if (axisX > -0.05f && axisX < 0 && throwAgain == true)
            {
                
                throwAgain = false;

                Quaternion dropRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));

                GameObject g = Instantiate(shiziPrefab, new Vector3(mCameraTR.position.x - 5, -1.5f, 1), dropRotation);

                g.transform.SetParent(transform);

                Persimmons[0] = g;

                g.GetComponent<Rigidbody>().AddForce(new Vector3(200, 0, 0));
            }
        }
    }
    private void DropPersimmon()
    {
        if (mCameraTR.position.x >= dropArea.x )
        {
            // Fires once per batch, when the camera is inside dropArea and the absolute value of
            // axisX is below 0.05.
            if (mCameraTR.position.x <= dropArea.y && axisX < 0.05f && axisX > -0.05f && dropAgain == true)
            {
                dropAgain = false;

                // If nothing was thrown on the way in, slot 0 is filled by an object dropped at
                // the near edge of the area instead.
                if (throwAgain == true )
                {
                    throwAgain = false;

                    Quaternion dropRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));

                    GameObject p = Instantiate(shiziPrefab, new Vector3(dropArea.x, 3f, 1), dropRotation);

                    p.transform.SetParent(transform);

                    Persimmons[0] = p;
                }
                
                for (int i = 1; i < num; i++)
                {
                    Quaternion dropRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));

                    // Each index gets its own height band: y is picked in [2.5 + i, 3 + i], e.g.
                    // [4.5, 5] for i = 2, so the objects fall staggered.
                    GameObject p = Instantiate(shiziPrefab, new Vector3(UnityEngine.Random.Range(dropArea.x, dropArea.y), UnityEngine.Random.Range(3 + i - 0.5f, 3 + i), 1), dropRotation);

                    p.transform.SetParent(transform);

                    Persimmons[i] = p;
                }
            }
        }
        
    }
    //删除生成的柿子
    private void JudgeAndDestroy()
    {
        // Destroying an object leaves it in its slot; the null test turns true only after Unity
        // finishes the destruction, so each object is counted once.
        for (int i = 0; i < num; i++)
        {
            //如果当前柿子存在并且已经落到地面以下
            if (Persimmons[i] != null && Persimmons[i].GetComponent<Transform>().position.y < -5)
            {
                
                Destroy(Persimmons[i]);
                destroyPersimmons ++;
            }

            // Once num objects have been counted, both spawn gates reopen and the count restarts;
            // e.g. with num = 5, the fifth object to sink below y = -5 resets the cycle.
            if (destroyPersimmons == num)
            {
                throwAgain = true;
                dropAgain = true;
                gravitySensorEnabled = true;
                destroyPersimmons = 0;
            }
        }
    }
    void BroadcastMessageToAllChilds(bool isReturn)
    {
        // Called by name from children through SendMessageUpwards; relays the flag to
        // getMessageFromParent on this object and every descendant, skipping any without that
        // method.
        BroadcastMessage("getMessageFromParent", isReturn, SendMessageOptions.DontRequireReceiver);
    }
}
