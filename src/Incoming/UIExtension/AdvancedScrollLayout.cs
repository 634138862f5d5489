/*
 * Lays out clones of a template in a single row or column inside a content RectTransform, and can
 * snap the content so that a chosen item's center sits at its origin. Awake, or CheckInit on first
 * use, measures the template along the layout axis and spawns defaultCopy items. AddObject and
 * RemoveObject keep item positions, stored offsets, UIComponent indices and the content size in
 * step. A drag records its start position and time; OnEndDrag turns that into a fling offset for
 * SearchIndex, and CenterOnChild sets targetPos for Update to ease toward. With centerOnChild off,
 * CenterOnChild instead tweens the ScrollRect's normalized position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Incoming.UIExtension
{
    public class AdvancedScrollLayout : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Chooses the axis: Horizontal places items toward +x and Vertical toward -y, and every
        /// size and search below reads the matching axis.
        /// </summary>
        public LayoutType layoutType;
        /// <summary>
        /// Gap between neighbouring items; together with templateWidth it forms the fixed step
        /// between item centers.
        /// </summary>
        public int spacing;
        /// <summary>
        /// Space before the first item, whose center lands at padding + halfTemplateWidth.
        /// </summary>
        public int padding;
        /// <summary>
        /// Extra length added to the content past the last item's far edge.
        /// </summary>
        public int paddingRear;
        public GameObject template;
        public GameObject content;
        /// <summary>
        /// Scales both the Update easing rate and the fling estimate in OnEndDrag.
        /// </summary>
        public float dampingSpeed = 5f;
        public bool centerOnChild = true;
        /// <summary>
        /// Multiplies the fling estimate in OnEndDrag, so larger values make a quick drag skip
        /// further.
        /// </summary>
        public float scencitive = 5f;
        public UnityEvent event_OnBeginDrag;
        public UnityEvent event_OnTouchUpInside;
        /// <summary>
        /// Index last snapped to by CenterOnChild in snapping mode, or -1 after an out-of-range
        /// request.
        /// </summary>
        private int cachedCurIndex = -1;
        protected RectTransform contentTransform;
        protected bool isFocusing;
        /// <summary>
        /// Template size along the layout axis, truncated to whole units; a width of 101.6 gives
        /// 101 here and 50 in halfTemplateWidth.
        /// </summary>
        protected int templateWidth;
        protected int halfTemplateWidth;
        /// <summary>
        /// Items in placement order; their distenceFromStart values rise by templateWidth + spacing
        /// per index, which SearchIndex and BinaryMarch rely on.
        /// </summary>
        protected System.Collections.Generic.List<ObjectInList> list = new System.Collections.Generic.List<ObjectInList>();
        protected bool isInited = false;
        /// <summary>
        /// Number of items Awake spawns up front.
        /// </summary>
        public int defaultCopy = 0;
        /// <summary>
        /// Content position that Update eases toward; along the layout axis it is the negated
        /// center of the target item.
        /// </summary>
        protected Vector3 targetPos = Vector3.zero;
        private float dragTime;
        private Vector3 dragStartPos;
        /// <summary>
        /// Reports -1 whenever snapping is off, even if an index was cached while it was on.
        /// </summary>
        public int curCenteredId { get {
                if (centerOnChild)
                {
                    return cachedCurIndex;
                }
                else
                {
                    return -1;
                }
            } }
        /// <summary>
        /// Runs Awake early, so that public calls made before Unity has awoken the component, such
        /// as AddObject, find contentTransform and templateWidth already set.
        /// </summary>
        protected void CheckInit()
        {
            if (!isInited)
            {
                Awake();
            }
        }
        protected void Awake()
        {
            if (isInited)
            {
                return;
            }
            // Set before the spawn loop because AddObject calls CheckInit, which would otherwise
            // re-enter Awake.
            isInited = true;
            this.contentTransform = this.content.GetComponent<RectTransform>();
            this.list.Clear();
            this.isFocusing = false;
            if (this.layoutType == LayoutType.Horizontal)
            {
                this.templateWidth = (int)this.template.GetComponent<RectTransform>().rect.width;
                this.halfTemplateWidth = (int)((float)this.templateWidth * 0.5f);
            }
            else
            {
                this.templateWidth = (int)this.template.GetComponent<RectTransform>().rect.height;
                this.halfTemplateWidth = (int)((float)this.templateWidth * 0.5f);
            }
            if (this.defaultCopy > 0)
            {
                for (int i = 0; i < this.defaultCopy; i++)
                {
                    this.AddObject();
                }
            }
        }
        /// <summary>
        /// Each enable re-snaps to whichever item is nearest the content's current position.
        /// </summary>
        protected void OnEnable()
        {
            if (this.centerOnChild)
            {
                this.CenterOnChild();
            }
        }

        protected void Update()
        {
            if (this.isFocusing && this.centerOnChild)
            {
                Vector3 origPos = this.contentTransform.localPosition;
                // Moves Time.deltaTime * dampingSpeed of the remaining distance per frame; at 60
                // fps with dampingSpeed 5 that is about 8% per frame, so the motion slows as it
                // nears the target.
                this.contentTransform.localPosition = Vector3.Lerp(origPos, this.targetPos, Time.deltaTime * this.dampingSpeed);
                // Once the position before this step is within one unit of the target, easing
                // stops and the content is placed exactly on targetPos.
                if (Vector3.SqrMagnitude(origPos - this.targetPos) <= 1)
                {
                    this.isFocusing = false;
                    this.contentTransform.localPosition = this.targetPos;
                }
            }
        }
        /// <summary>
        /// Add one new item in AdvancedScrollLayout
        /// </summary>
        /// <returns>the index of the object which is added</returns>
        public int AddObject()
        {
            CheckInit();
            // SetParent below keeps local values, so the offset is added on top of the template's
            // own local position.
            GameObject g = GameObject.Instantiate<GameObject>(template);
            RectTransform rt = g.GetComponent<RectTransform>();
            rt.SetParent(content.transform, false);
            if (this.list.Count == 0)
            {
                // The first center sits at padding plus half a template; with padding 20 and a
                // 100-wide template it is 70.
                int dis = padding + halfTemplateWidth;
                if (this.layoutType == LayoutType.Horizontal)
                {
                    rt.localPosition += new Vector3(dis, 0, 0);
                }
                else
                {
                    rt.localPosition += new Vector3(0, -dis, 0);
                }
                g.SetActive(true);
                this.list.Add(new ObjectInList(dis, g, rt, g.GetComponent<UIComponent>()));
            }
            else
            {
                ObjectInList oil = this.list[this.list.Count - 1];
                int dis = 0;
                if (this.layoutType == LayoutType.Horizontal)
                {
                    // Each later center is one step past the previous one; with spacing 10 the
                    // centers go 70, 180, 290.
                    dis = oil.distenceFromStart + this.spacing + this.templateWidth;
                    rt.localPosition += new Vector3(dis, 0, 0);
                }
                else
                {
                    dis = oil.distenceFromStart + this.spacing + this.templateWidth;
                    rt.localPosition += new Vector3(0, -dis, 0);
                }
                g.SetActive(true);
                this.list.Add(new ObjectInList(dis, g, rt, g.GetComponent<UIComponent>()));
            }
            ObjectInList nowItem = this.list[this.list.Count - 1];
            int indexNow = this.list.Count - 1;
            // The template needs a UIComponent, which receives its list index here and is later
            // renumbered by RemoveObject.
            nowItem.cachedComponent.indexInAdvancedScrollLayout = indexNow;
            if (this.layoutType == LayoutType.Horizontal)
            {
                // The content ends half a template plus paddingRear beyond the last center; with
                // the centers above and paddingRear 20, three items give 290 + 50 + 20 = 360.
                this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)(nowItem.distenceFromStart + this.halfTemplateWidth + paddingRear));
            }
            else
            {
                this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)(nowItem.distenceFromStart + this.halfTemplateWidth + paddingRear));
            }
            return this.list.Count - 1;
        }
        /// <summary>
        /// Adds an item and, when asked, snaps to it; the returned index is the same either way.
        /// </summary>
        public int AddObject(bool _centerOnNewObject)
        {
            CheckInit();
            int newIndex = AddObject();
            if (_centerOnNewObject)
            {
                CenterOnChild(newIndex);
                return newIndex;
            }
            return newIndex;
        }
        /// <summary>
        /// Indexes at or beyond Count are ignored. Each later item slides back one step and is
        /// renumbered; removing index 0 from centers 70, 180, 290 leaves 70, 180 with indices 0 and
        /// 1.
        /// </summary>
        public void RemoveObject(int _index)
        {
            if (_index < this.list.Count)
            {
                Destroy(this.list[_index].cachedObj);
                this.list.RemoveAt(_index);
                int distenceDif = this.templateWidth + spacing;
                Vector3 posOffset;
                if (this.layoutType == LayoutType.Horizontal)
                {
                    posOffset = new Vector3(distenceDif, 0, 0);
                }
                else
                {
                    posOffset = new Vector3(0, -distenceDif, 0);
                }
                for (int i = _index; i < this.list.Count; i++)
                {
                    RectTransform rt = this.list[i].cachedTrans;
                    rt.localPosition -= posOffset;

                    ObjectInList item = this.list[i];
                    item.cachedComponent.indexInAdvancedScrollLayout = i;
                    item.distenceFromStart -= distenceDif;
                    // ObjectInList is a struct, so the edited copy must be stored back or the list
                    // keeps the old offset.
                    this.list[i] = item;
                }
                if (this.list.Count > 0)
                {
                    ObjectInList no = this.list[this.list.Count - 1];
                    if (this.layoutType == LayoutType.Horizontal)
                    {
                        this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)(no.distenceFromStart + this.halfTemplateWidth + paddingRear));
                    }
                    else
                    {
                        this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)(no.distenceFromStart + this.halfTemplateWidth + paddingRear));
                    }
                }
                else
                {
                    // With no items left, the content collapses to zero length on the layout axis.
                    if (this.layoutType == LayoutType.Horizontal)
                        this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
                    else
                        this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
                }
            }
        }

        /// <summary>
        /// Activates the first _activecount items, deactivates the rest and sizes the content to
        /// end at the last active one; _activecount must be from 1 to list.Count because item
        /// _activecount - 1 is read.
        /// </summary>
        public void SetObjectActivision(int _activecount)
        {
            for (int i = 0; i < _activecount; i++)
            {
                this.list[i].cachedObj.SetActive(true);
            }
            for (int i = _activecount; i < this.list.Count; i++)
            {
                this.list[i].cachedObj.SetActive(false);
            }
            ObjectInList nowItem = this.list[_activecount - 1];
            if (this.layoutType == LayoutType.Horizontal)
            {
                this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (float)(nowItem.distenceFromStart + this.halfTemplateWidth + paddingRear));
            }
            else
            {
                this.contentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)(nowItem.distenceFromStart + this.halfTemplateWidth + paddingRear));
            }
        }

        /// <summary>
        /// Send some command to Specific Object of Its UIComponent.
        /// </summary>
        public virtual void CommandObjectToDo(int _index, string _commands)
        {
            // Forwards the command string to the item's UIComponent, whose base implementation
            // ignores it.
            this.list[_index].cachedComponent.ReceiveThisCommand(_commands);
        }
        /// <summary>
        /// Turns the content offset into the index of the step it falls in, using integer division
        /// that truncates toward zero, then clamps the result into the list. Horizontal example: x
        /// = -250, padding 20 and step 110 give (250 - 20) / 110 = 2. The vertical branch reads +y
        /// because items run downward and the content moves up.
        /// </summary>
        protected int SearchIndex()
        {
            int index = 0;
            if (this.layoutType == LayoutType.Horizontal)
            {
                index = (-(int)this.contentTransform.localPosition.x - this.padding) / (this.templateWidth + spacing);
            }
            else
            {
                index = ((int)this.contentTransform.localPosition.y - this.padding) / (this.templateWidth + spacing);
            }
            index = Mathf.Clamp(index, 0, this.list.Count - 1);
            return index;
        }
        /// <summary>
        /// Same as SearchIndex, but shifts the probe by _add along the layout direction before
        /// dividing; positive values look toward later items.
        /// </summary>
        protected int SearchIndex(int _add)
        {
            int index = 0;
            if (this.layoutType == LayoutType.Horizontal)
            {
                index = (-(int)this.contentTransform.localPosition.x + _add - this.padding) / (this.templateWidth + spacing);
            }
            else
            {
                index = ((int)this.contentTransform.localPosition.y + _add - this.padding) / (this.templateWidth + spacing);
            }
            index = Mathf.Clamp(index, 0, this.list.Count - 1);
            return index;
        }
        
        /// <summary>
        /// Returns the index in [_startIndex, _endIndex] whose distenceFromStart is closest to
        /// _goal. It halves the range until two neighbours remain and prefers the lower one on a
        /// tie, so it needs ascending offsets. With centers 70, 180, 290, 400 and goal 250, the
        /// range narrows to 1..2 and index 2 wins, since 40 &lt; 70.
        /// </summary>
        protected int BinaryMarch(int _startIndex, int _endIndex, int _goal)
        {
            while (_startIndex < _endIndex)
            {
                if (_endIndex - _startIndex == 1)
                {
                    if (Mathf.Abs(this.list[_startIndex].distenceFromStart - _goal) <= Mathf.Abs(this.list[_endIndex].distenceFromStart - _goal))
                    {
                        return _startIndex;
                    }
                    return _endIndex;
                }
                int mid = (_endIndex + _startIndex) / 2;
                if (this.list[mid].distenceFromStart <= _goal)
                {
                    _startIndex = mid;
                }
                else
                {
                    _endIndex = mid;
                }
            }
            return _endIndex;
        }
        //Move center To this index of Object
        protected void CenterOnChild()
        {
            // Snaps to the item nearest the current content position.
            CenterOnChild(SearchIndex());
        }
        public void CenterOnChild(int _childIndex)
        {
            // Out-of-range indexes, including any index on an empty list, clear cachedCurIndex and
            // move nothing.
            if (_childIndex >= 0 && _childIndex < list.Count)
            {
                Vector3 finalPos = contentTransform.localPosition;
                if (!centerOnChild)
                {
                    // Without snapping, the index becomes a normalized ScrollRect position; one
                    // item maps to 0, since 0 / 0 would be NaN and Clamp01 passes NaN through.
                    float value = list.Count > 1 ? _childIndex / (list.Count - 1f) : 0f;
                    value = Mathf.Clamp01(value);
                    ScrollRect cachedRect = this.GetComponent<ScrollRect>();
                    Tweener sendtween = null;
                    if (layoutType == LayoutType.Horizontal)
                    {
                        // Eases the normalized position to value over 0.5 seconds.
                        sendtween = DOTween.To(() => cachedRect.horizontalNormalizedPosition, x => cachedRect.horizontalNormalizedPosition = x, value, 0.5f);
                    }
                    else if(layoutType == LayoutType.Vertical)
                    {
                        // ScrollRect puts vertical position 1 at the top, where index 0 sits, so
                        // the value is inverted.
                        value = 1-value;
                        sendtween = DOTween.To(() => cachedRect.verticalNormalizedPosition, x => cachedRect.verticalNormalizedPosition = x, value, 0.5f);
                    }
                    // Runs on unscaled time, so the tween still plays while Time.timeScale is 0.
                    sendtween.SetUpdate(isIndependentUpdate: true);
                    sendtween.SetEase(Ease.InOutExpo);
                    return;
                }
                
                if (this.layoutType == LayoutType.Horizontal)
                {
                    // The layout axis takes the item's offset and the whole vector is negated
                    // below; item 2 at offset 290 gives a target x of -290.
                    finalPos.x = this.list[_childIndex].distenceFromStart;
                }
                else
                {
                    finalPos.y = -this.list[_childIndex].distenceFromStart;
                }
                this.targetPos = -finalPos;
                cachedCurIndex = _childIndex;
                // Update does not run while the object is inactive in the hierarchy, so the
                // content jumps straight to the target instead of easing.
                if (this.gameObject.activeInHierarchy)
                {
                    this.isFocusing = true;
                }
                else
                {
                    this.contentTransform.localPosition = this.targetPos;
                }
            }
            else
            {
                cachedCurIndex = -1;
            }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Stops any snap in progress so Update does not pull against the drag.
            this.isFocusing = false;
            dragTime = Time.realtimeSinceStartup;
            dragStartPos = this.contentTransform.localPosition;
            event_OnBeginDrag.Invoke();
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (this.list.Count > 0 && this.centerOnChild)
            {
                // dragStartPos now holds the drag's displacement.
                dragStartPos = this.contentTransform.localPosition - dragStartPos;
                int velocityPos = 0;
                if (this.layoutType == LayoutType.Horizontal)
                {
                    // Estimates a fling distance as displacement times dampingSpeed times
                    // scencitive, divided by the drag's duration in seconds. Dragging x by -20
                    // over 0.5 s with both factors at 5 gives -1000, so the search probe moves
                    // 1000 units toward later items before clamping.
                    velocityPos = (int)(dragStartPos.x * dampingSpeed * scencitive / (Time.realtimeSinceStartup - dragTime));
                }
                else
                {
                    // The sign is flipped so that, on both axes, -velocityPos points toward later
                    // items.
                    velocityPos = -(int)(dragStartPos.y * dampingSpeed * scencitive / (Time.realtimeSinceStartup - dragTime));
                }
                dragTime = 0;
                this.CenterOnChild(SearchIndex(-velocityPos));
            }
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            event_OnTouchUpInside.Invoke();
        }
        #region Core(priv)
        /// <summary>
        /// Per-item record pairing the clone with its cached transform, its UIComponent and its
        /// center offset.
        /// </summary>
        public struct ObjectInList
        {
            /// <summary>
            /// Center of the item measured from the content's start along the layout axis, in whole
            /// units.
            /// </summary>
            public int distenceFromStart;
            public GameObject cachedObj;
            public RectTransform cachedTrans;
            public UIComponent cachedComponent;
            public ObjectInList(int _distenceFromStart, GameObject _cachedObj, RectTransform _cachedTrans, UIComponent _cachedComponent)
            {
                this.cachedObj = _cachedObj;
                this.cachedTrans = _cachedTrans;
                this.distenceFromStart = _distenceFromStart;
                this.cachedComponent = _cachedComponent;
            }
        }
        public enum LayoutType { Horizontal, Vertical }
        #endregion
    }
}
