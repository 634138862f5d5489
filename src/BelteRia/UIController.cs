/*
 * Abstract base for page UI controllers. The first controller to run Awake becomes the static
 * instance and holds that place until it is disabled. Each subclass reports whether a window or
 * syncing view is up and accepts string commands. Also shared here are colors, a helper that
 * converts a UI element's rect to screen pixels, and a coroutine that clicks through navigation
 * pages along a '/'-separated path, with the raycaster off until the walk ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vectrosity;
using System.Collections;

namespace BelteRia
{
    public abstract class UIController : MonoBehaviour
    {
        /// <summary>
        /// Holds at most one controller; a second Awake leaves it pointing at the first.
        /// </summary>
        public static UIController instance = null;

        //use to show special text in special page
        public UnityEngine.UI.Text tipText;

        /// <summary>
        /// Disabled for the whole of a scripted navigation, so the UI receives no pointer hits
        /// until the walk ends.
        /// </summary>
        public UnityEngine.EventSystems.BaseRaycaster rayCaster;

        /// <summary>
        /// RGBA components in the 0 to 1 range; LightGray is half transparent.
        /// </summary>
        public static Color DarkBlueColor = new Color(0.25f, 0.29f, 0.345f, 1.0f);
        public static Color PinkColor = new Color(0.98f, 0.388f, 0.384f, 1.0f);
        public static Color LightGray = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        public static Color StarYellow = new Color(0.945f, 0.769f, 0.059f, 1.0f);
        public static Color AstralBlue = new Color(0.827f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// 检验该接口是否已被初始化
        /// </summary>
        public static bool HasInstance()
        {
            // Unity's overloaded == also reports a destroyed controller as null.
            if (instance == null) return false;

            return true;
        }

        protected virtual void Awake()
        {
            // The duplicate keeps running but never becomes the instance; only an error is logged.
            if (instance != null)
            {
                Debug.LogError("UIController必须唯一。但 " + this.gameObject.name + " 却在尝试创建第二个实例");
                return;
            }

            instance = this;
        }

        /// <summary>
        /// 要记得销毁单例
        /// </summary>
        protected virtual void OnDisable()
        {
            // Stops any navigation coroutine still running, then releases the singleton so another
            // controller can register in its own Awake; overrides must call this.
            this.StopAllCoroutines();

            instance = null;
        }


        public abstract bool isShowingAnyWindow();
        public abstract bool isInSyncingView();
        public abstract void RecieveThisCommand(string _command);
        public abstract void RecieveSpecicalCommand(string _command, object _obj);

        /// <summary>
        /// The screen-pixel rect that a UI element covers. On an overlay canvas world points are
        /// screen points; otherwise the canvas camera projects them.
        /// </summary>
        public void GetUIObjectPos(RectTransform _target, out Rect _screenRect)
        {
            Rect local = _target.rect;
            // Moves the rect's bottom-left and top-right corners from local space into world
            // space.
            Vector3 min = _target.TransformPoint(local.xMin, local.yMin, 0);
            Vector3 max = _target.TransformPoint(local.xMax, local.yMax, 0);
            Canvas canvas = _target.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
            {
                min = canvas.worldCamera.WorldToScreenPoint(min);
                max = canvas.worldCamera.WorldToScreenPoint(max);
            }
            // Width and height are the corner differences, e.g. corners (100,50) and (300,150)
            // give a 200 by 100 rect starting at (100,50).
            _screenRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }

        /// <summary>
        /// 浏览指定路径
        /// eg:roomPages/setting/@tagRoomMusic/__校园民谣
        /// </summary>
        protected IEnumerator _Navigate(Incoming.UIExtension.UINavigatePage _startPage, string _path)
        {
            // Example: a/b/@list/x/y clicks through pages a and b, then finds the component list
            // and centers its child at path x/y.
            string[] pages = _path.Split('/');
            //navigating ...
            rayCaster.enabled = false;

            Incoming.UIExtension.UINavigatePage curPage = _startPage;

            for (int i = 0; i < pages.Length; i++)
            {
                // A segment starting with '@' names a component from the searcher, and all
                // remaining segments form the child's path, so this is always the last step.
                if (pages[i][0] == '@')
                {
                    //get list
                    Incoming.UIExtension.UIComponent theList = Incoming.UIExtension.UIComponentSearcher.instance.Get(pages[i].Remove(0, 1));
                    //get child path
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int j = i + 1; j < pages.Length; j++)
                    {
                        sb.Append(pages[j]);
                        sb.Append("/");
                    }
                    // Drops the trailing '/' appended after the last segment.
                    sb.Length--;
                    // get child
                    RectTransform theChild = theList.transform.FindChild(sb.ToString()) as RectTransform;
                    //show it
                    if (theChild != null)
                    {
                        var scroll = theList.GetComponent<Incoming.UIExtension.AdvancedScrollLayout>();
                        // Centering happens only when the list has an AdvancedScrollLayout; the
                        // one-second pause follows whenever the child exists.
                        if (scroll != null)
                            scroll.CenterOnChild(theChild.GetComponent<Incoming.UIExtension.UIComponent>().indexInAdvancedScrollLayout);
                        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.0f));
                    }
                    break;
                }
                else
                {
                    Incoming.UIExtension.UINavigateMethod nextMove;
                    // An unknown neighbor name stops the walk early; the raycaster is still
                    // re-enabled below.
                    if (curPage.GetNeighbor(pages[i], out nextMove))
                    {
                        // A move is taken by invoking its button's click handlers or, when it has
                        // no button, by switching its toggle on.
                        if (nextMove.clickButton != null)
                        {
                            nextMove.clickButton.onClick.Invoke();
                        }
                        else
                        {
                            nextMove.clickToggle.isOn = true;
                        }
                        curPage = nextMove.page;
                        // Waits the entered page's totalInitTime before acting on the next
                        // segment.
                        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(curPage.totalInitTime));
                    }
                    else break;
                }
            }

            //navigation end
            rayCaster.enabled = true;
        }
    }
}
