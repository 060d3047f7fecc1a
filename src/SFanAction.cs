/*
 * Drives one fan's open and close: a point-cache animator with two clips spanning aTime seconds, a
 * local rotation tween, and switching colliders on the parent and its second child. It calls the
 * camera's ShowInteraction to move the camera, change drag modes and report the open state. The
 * state goes close → animation → open → animation → close, and the animated entry points return
 * early outside their starting state, so taps during an animation are ignored. DOMoveX tweens on
 * the TimerObj transform act as timed callbacks. setFanOpen snaps straight to an end pose for
 * every fan except the camera's current one.
 */
using UnityEngine;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

public class SFanAction : MonoBehaviour
{
    private Transform timer_transform;
    private GameObject cameraObject;
    public int _tag;
    private MegaPointCacheAnimator mpAnimator;
    private FanAction ma;
    private FanState state = FanState.close;
    /// <summary>
    /// Length of both clips, and the delay before openAnimation reports the fan as open.
    /// </summary>
    private float aTime = 0.667f;

    void Awake ()
    {
        // The first child must carry a MegaPointCache. Clip 0 is "open" and plays at speed -1, so
        // it runs from aTime back toward 0.
        GameObject target = transform.GetChild(0).gameObject;
        mpAnimator = target.AddComponent<MegaPointCacheAnimator>();
        mpAnimator.useFrames = true;
        mpAnimator.PlayOnStart = false;
        mpAnimator.AddClip("open", 0.0f, aTime, MegaRepeatMode.Clamp);
        mpAnimator.AddClip("close", 0.0f, aTime, MegaRepeatMode.Clamp);
        mpAnimator.clips[0].speed = -1;
        // GameObject.Find returns null when no object has that name, and later calls on these
        // references would then throw.
        cameraObject = GameObject.Find("Main Camera");
        target.GetComponent<MegaPointCache>().time = aTime;
        timer_transform = GameObject.Find("TimerObj").transform;
    }

    void Start ()
    {

    }

    private void openAnimation ()
    {
        // Sequence from one call: drag and the parent BoxCollider go off at once. The rotation to
        // -90 takes 0.5 s. At 0.4 s the clip plays and the camera moves far. At aTime (0.667 s)
        // the fan is marked open, DragCamera is enabled and the press collider comes on.
        if (state != FanState.close)
            return;
        
        ShowInteraction interaction = cameraObject.GetComponent<ShowInteraction>();
        state = FanState.animation;
        timer_transform.DOMoveX(1, aTime).OnComplete(delegate ()
        {
            state = FanState.open;
            interaction.setDragType(true, false);
            interaction.setState(true);
            transform.parent.GetChild(1).GetComponent<MeshCollider>().enabled = true;
        });
        transform.DOLocalRotate(new Vector3(0, -90), 0.5f).SetEase(Ease.InQuad);
        timer_transform.DOMoveX(1, 0.4f).OnComplete(delegate ()
        {
            playOpenAnimation();
            interaction.moveCameraToFar(_tag);
        });
        interaction.setDragType(false, false);
        transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    public void closeAnimation ()
    {
        // Reverse sequence: the clip starts at once. At 0.4 s the camera moves near and the
        // BoxCollider returns. The rotation back to 20 starts at 0.6 s and ends near 1.1 s, which
        // marks the fan closed and enables free drag.
        if (state != FanState.open)
            return;

        state = FanState.animation;
        playCloseAnimation ();
        ShowInteraction interaction = cameraObject.GetComponent<ShowInteraction>();
        transform.DOLocalRotate(new Vector3(0, 20), 0.5f).SetDelay(0.6f).OnComplete(delegate ()
        {
            state = FanState.close;
            cameraObject.GetComponent<ShowInteraction>().setDragType(false, true);
        });
        timer_transform.DOMoveX(1, 0.4f).OnComplete(delegate ()
        {
            interaction.moveCameraToNear(_tag);
            transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
        });
        interaction.setDragType(false, false);
        interaction.setState(false);
        transform.parent.GetChild(1).GetComponent<MeshCollider>().enabled = false;
    }

    private void playOpenAnimation ()
    {
        mpAnimator.PlayClip("open");
        // Starting at aTime lets the reversed open clip run toward 0.
        mpAnimator.SetTime(aTime);
    }

    private void playCloseAnimation ()
    {
        mpAnimator.PlayClip("close");
    }

    private void open ()
    {
        // Fans other than the current one jump to their final pose with no tween. The current fan
        // keeps its animated state, but the colliders change for every fan.
        if (cameraObject.GetComponent<ShowInteraction>().currentIndex != _tag)
        {
            mpAnimator.PlayClip("open");
            mpAnimator.SetTime(0);
            transform.localRotation = Quaternion.Euler(new Vector3(0, -90));
            state = FanState.open;
        }
        transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
        transform.parent.GetChild(1).GetComponent<MeshCollider>().enabled = true;
    }

    private void close ()
    {
        if (cameraObject.GetComponent<ShowInteraction>().currentIndex != _tag)
        {
            mpAnimator.PlayClip("close");
            mpAnimator.SetTime(aTime);
            transform.localRotation = Quaternion.Euler(new Vector3(0, 20));
            state = FanState.close;
        }
        transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
        transform.parent.GetChild(1).GetComponent<MeshCollider>().enabled = false;
    }

    /// <summary>
    /// ShowInteraction.refreshPositionForType calls this for each fan.
    /// </summary>
    public void setFanOpen (bool op)
    {
        if (op) open(); else close();
    }

    public void doubleTapAction ()
    {
        openAnimation();
        // Runs even when openAnimation returned early.
        pressEnabled(true);
    }

    public void pressEnabled (bool enabled)
    {
        // The parent's second child needs the FanAction that ShowInteraction.Awake adds.
        transform.parent.GetChild(1).GetComponent<FanAction>().enabled = enabled;
    }
}
