/*
 * Moves this transform by a drag offset that stays within ±2 units of its rest height and of local
 * z zero. LateUpdate writes dragMoveY and dragMoveX into localPosition every frame. touchMove
 * advances each offset by a step that shrinks as it nears the limit. touchUp tweens both offsets
 * back to rest and then disables the component, and touchBegan kills those return tweens through
 * their shared "doMove" id.
 */
using UnityEngine;
using DG.Tweening;

public class DragObject : MonoBehaviour {

    float dragMoveY;
    float dragMoveX;

	void Start () {
        dragMoveY = transform.localPosition.y;
        defaultY = dragMoveY;
    }

    void LateUpdate()
    {
        // Keeps local x at zero; the sideways drag moves along local z.
        transform.localPosition = new Vector3(0, dragMoveY, dragMoveX);
    }

    private float defaultY;


    void touchBegan() {
        DOTween.Kill("doMove");
    }
    
    private float axisX;
    private float axisY;

    void touchMove()
    {
        float per = 0;
        if (axisY > 0)
        {
            // The step factor falls as the upward offset grows and reaches 0 at 2 units. With
            // defaultY 0, y 1 and axisY 0.5, per is 0.5 and dragMoveY becomes 1.25.
            per = 1 - (transform.localPosition.y - defaultY) / 2;
        }
        else
        {
            per = 1 - (defaultY - transform.localPosition.y) / 2;
        }
        if (per < 0)
        {
            per = 0;
        }
        dragMoveY = transform.localPosition.y + axisY * per;
        if (dragMoveY > defaultY + 2)
        {
            dragMoveY = defaultY + 2;
        }else if (dragMoveY < defaultY - 2)
        {
            dragMoveY = defaultY - 2;
        }

        if (axisX > 0)
        {
            per = 1 - transform.localPosition.z / 2;
        }
        else
        {
            per = 1 + transform.localPosition.z / 2;
        }
        if (per < 0)
        {
            per = 0;
        }
        dragMoveX = transform.localPosition.z + axisX * per;
        if (dragMoveX > 2 )
        {
            dragMoveX = 2;
        }
        else if (dragMoveX < -2)
        {
            dragMoveX = -2;
        }
    }
    
    void touchUp()
    {      
        DOTween.To(() => dragMoveY, x => dragMoveY = x, defaultY, .5f).SetId("doMove");
        DOTween.To(() => dragMoveX, x => dragMoveX = x, 0, .5f).SetId("doMove").OnComplete(() => {
            // Disabling the component stops LateUpdate from rewriting the position once both
            // offsets are back at rest.
            gameObject.GetComponent<DragObject>().enabled = false;
        });
    }


}
