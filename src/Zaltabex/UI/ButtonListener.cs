/*
 * Holds one single-use click callback plus lists of click and press callbacks. OnClick fires the
 * single-use callback first and clears it, then calls every click callback in the order added.
 * OnPress calls every press callback. Callbacks can be added but not removed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Zaltabex.UI
{
    public class ButtonListener : MonoBehaviour
    {
        Action onetimeClick;
        List<Action> click = new List<Action>();
        List<Action> press = new List<Action>();

        public void SetOnetimeClickCallback(Action callback)
        {
            // Replaces any single-use callback that has not fired yet.
            onetimeClick = callback;
        }

        public void AddClickCallBack(Action callback)
        {
            click.Add(callback);
        }

        public void AddPressCallBack(Action callback)
        {
            press.Add(callback);
        }
        internal void OnPress()
        {
            foreach (Action a in press)
            {
                a();
            }
        }

        internal void OnClick()
        {
            if (onetimeClick != null)
            {
                onetimeClick();
                // Clearing after the call makes it run only once. A new one must be set for the
                // next click.
                onetimeClick = null;
            }
            foreach (Action a in click)
            {
                a();
            }
        }
    }
}
