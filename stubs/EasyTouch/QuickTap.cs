// Stand-in for EasyTouch's QuickTap component (HedgehogTeam.EasyTouch.QuickTap): invokes onTap on a simple tap on its object.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    public class QuickTap : MonoBehaviour
    {
        [Serializable] public class OnTap : UnityEvent<Gesture> { }

        public OnTap onTap = new OnTap();

        void Update()
        {
            var g = EasyTouch.current;
            if (g.type != EasyTouch.EvtType.On_SimpleTap || g.pickedObject == null) return;
            if (g.pickedObject == gameObject || g.pickedObject.transform.IsChildOf(transform)) onTap.Invoke(g);
        }
    }
}
