/*
 * Lays out this object's child RectTransforms as an endless row or column. Each LateUpdate places
 * entry i at i*spacing plus a shared scroll value. When an entry passes half the total length, the
 * last or first entry moves to the other end and the scroll value shifts by one spacing, so the
 * other entries stay where they are. The scroll value is moved by dragging (pointer down starts
 * it, mouse button up ends it), by a decaying speed afterwards, by SpinList, or by
 * ScrollToElement's animated offset. An optional snap force pulls the entry nearest zero to the
 * center, and curves keyed to each entry's distance from center drive its cross-axis offset,
 * rotation, scale and color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Rennotra.Math;

	/// <summary>
	/// The scrolled elements are the children of this object; Awake caches this object's own
	/// RectTransform.
	/// </summary>
	[RequireComponent (typeof(RectTransform))]
    public class InfiniScrollRect : MonoBehaviour, IPointerDownHandler {


        //#####################################################
        // VARIABLES
        public enum ScrollType { Horizontal, Vertical }
        [Header("Scrolling")]
        public ScrollType scrollType;                            // infinite scrolling direction
        public bool interactable = true;                        // if user can interact with list
        /// <summary>
        /// True while ScrollToElementCoroutine runs; it blocks grabbing, free movement and
        /// snapping, and makes ScrollToElement ignore new requests.
        /// </summary>
        public bool scrollingAnimation;
        /// <summary>
        /// Added to every element's position in AdjustElements; animated from spinDistance down to
        /// 0 during ScrollToElement.
        /// </summary>
        public float scrollingAnimOffset;


        /// <summary>
        /// When not grabbed, speed loses speed*scrollDamping*deltaTime each frame; with 2 at about
        /// 0.0167 s per frame that is about 3.3% per frame.
        /// </summary>
        public float scrollDamping = 2f;                        // scrolling is simmilar to sliding on a frictionless surface
        /// <summary>
        /// Also sets the wrap length, because listWidth is element count times spacing.
        /// </summary>
        public float spacing = 100f;                            // amount of space between elements
        /// <summary>
        /// Compared with the absolute scroll speed to decide resting.
        /// </summary>
        public float restingThereshold = 50f;                   // if scrolling speed is less than this scrolling will stop
        /// <summary>
        /// Multiplies the pointer's travel since the grab when setting scrollValue during a drag.
        /// </summary>
        public float scrollingSensitivity = 1f;
        /// <summary>
        /// Scales the per-frame pointer delta into the speed that remains after release.
        /// </summary>
        public float slidingFactor = 100f;

        [Header("Features")]
        public bool moveToClosestElement = true;                // snap to center
        [Range(0.01f, 0.5f)]
        public float moveToClosestPower = 0.02f;
        public float moveToClosestDamping = 1f;
        /// <summary>
        /// Speed added per second to carry the list on to the next element once the closest one is
        /// more than 20% of spacing off center in the direction of motion.
        /// </summary>
        public float moveToNextPower = 1000f;

        /// <summary>
        /// Width of the band around center over which the transform and color curves are sampled
        /// from 0 to 1.
        /// </summary>
        public float transformationDistance = 300f;             // Transforming


        /// <summary>
        /// Set on the first drag frame so that oldTouchPos starts at the pointer and the first
        /// delta is zero; Release clears it.
        /// </summary>
        private bool touching = false;
        private Vector2 oldTouchPos;
        private Vector2 touchPos;
        private Vector2 touchDelta;

        [Header("Feedback")]
        public bool mute;
        [Range(0,1)]
        public float audioSpatialBlend;
        [System.Serializable]
        public class Sounds
        {
            public AudioSource audioSource;
            public AudioClip scroll;
            public AudioClip start;
            public AudioClip stop;
            public AudioClip grab;
            public AudioClip release;
        }
        public Sounds sounds = new Sounds();


        //--------------------------------------
        // Part of movement //
        //--------------------------------------
        // This part controls...
        // If the list is resting and where the direction of the velocity.
        internal float scrollValue;                             // Infinite list main variable
        /// <summary>
        /// Units per second added to scrollValue; the sign gives the direction.
        /// </summary>
        internal float scrollSpeed;                             // Velocity
        internal bool resting;                                  // Resting?

        /// <summary>
        /// Recomputed on every AdjustElements call, so the wrap border follows adds and removals.
        /// </summary>
        internal float listWidth;                               // average total width of all elements
        internal RectTransform rectTransform;                  
        [System.Serializable]
        public class ScrollVibrations                           // Vibrations are cool
        {
            [Range(0, 3)] public int onScroll;
        }
        public ScrollVibrations vibration = new ScrollVibrations();


        [System.Serializable]
        public class TransformFeatures                          // Infinite lists are much more than just lists
        {
            [Header("Position")]
            public bool usePosition;
            public AnimationCurve positionCurve;
            public float positionCurveHeight = 100;
            [Header("Rotation")]
            public bool useRotation;
            public AnimationCurve rotationCurve;
            public float rotationCurveHeight = 90;
            [Header("Scaling")]
            public bool useScaling;
            public AnimationCurve scalingCurve;
            public float scalingCurveHeight = 1;
        }
        public TransformFeatures transforming = new TransformFeatures();




        //--------------------------------------
        // Part of Dragging //
        //--------------------------------------
        // This part controls when the iser grabs the list.
        // When the user grabs the list, the variables from the part above are adjusted.

        internal bool grabbed;
        /// <summary>
        /// The drag offset is measured from this point and added to preGrabScrollValue.
        /// </summary>
        internal Vector2 origGrabPos;
        /// <summary>
        /// The loop methods shift this by a spacing together with scrollValue, so a drag keeps
        /// tracking the pointer after elements wrap.
        /// </summary>
        private float preGrabScrollValue;

        [System.Serializable]
        public class ColoringFeatures
        {
            public enum ColorType { Image, CanvasGroup }
            public ColorType coloringType;
            public bool colorElements;
            public Color centerColor = Color.white;         // In Image mode this color is the color tine of the Image itself.     In CanvasGroup mode only the alpha value is used.
            public Color farColor = new Color(1, 1, 1, 0);
            public AnimationCurve curve;
        }
        public ColoringFeatures coloring = new ColoringFeatures();




        //--------------------------------------
        // List managing //  during runtime (not editor)
        //--------------------------------------

        // ListElement Class for containing rectTransform, gameObject, position of the ui element
        //**INFINITE LIST**
        // a list of GameObjects indexed in reference to their base hiearchy
        public class ListElement{
            public GameObject gameObject;
            public RectTransform rectTransform;
            public Vector2 position;
            /// <summary>
            /// Hierarchy order at the time of adding; it does not change while list order rotates,
            /// so GetElementByBaseIndex finds the same element wherever it has scrolled.
            /// </summary>
            public int baseIndex;
            public Image image;
            public CanvasGroup canvasGroup;
        }
        /// <summary>
        /// List order, not baseIndex, decides layout: entry i is placed i*spacing from scrollValue.
        /// </summary>
        internal List<ListElement> listElements = new List<ListElement>();
        /// <summary>
        /// Updated at the end of each LateUpdate, so the snap in the next AdjustElements uses the
        /// previous frame's value.
        /// </summary>
        internal ListElement closestElement;


        [Header("Animation")]
        public AnimationCurve scrollingAnimCurve = Curves.CreateSmoothCurve();




        //#####################################################
        // FUNCTIONS


        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }
        void Start()
        {
            // Builds from children only when nothing was added before Start, so elements added
            // through AddElement earlier are kept.
            if (listElements.Count == 0)
            {
                BuildList();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Clears any momentum whenever the application pauses or resumes.
            scrollSpeed = 0;
        }

        // current scroll position is continuosly increased by current scrolling speed
        void LateUpdate()
        {
            // Layout runs before this frame's movement. Loop sound and vibration fire only while
            // speed is above 0.5, so wrapping that happens while the list is still produces no
            // response.
            AdjustElements(Mathf.Abs(scrollSpeed) > 0.5f);


            if (!scrollingAnimation)
            {
                if (grabbed && interactable)  // if user is dragging the list around
                {
                    Vector2 currentMousePos = Input.mousePosition;
                    float localScrollingSensitivity = scrollingSensitivity;
                    touchPos = Input.mousePosition;
                    if (!touching)
                    {
                        oldTouchPos = touchPos;
                        touching = true;
                    }
                    if (touching)
                    {
                        // The delta is scaled by the aspect ratio and by fixedDeltaTime, not the
                        // frame time. Example: 16:9 (about 1.78), 10 px of movement,
                        // fixedDeltaTime 0.02 and slidingFactor 100 give a scrollSpeed of about
                        // 35.6.
                        float scaleOffset = (float)Screen.width / (float)Screen.height;
                        touchDelta = (touchPos - oldTouchPos) * scaleOffset * Time.fixedDeltaTime;
                        oldTouchPos = touchPos;

                        switch (scrollType)
                        {
                            case ScrollType.Horizontal:
                                // Position follows the pointer directly; speed is only recorded so
                                // the list keeps moving after release.
                                scrollValue = preGrabScrollValue + (currentMousePos.x - origGrabPos.x)*localScrollingSensitivity;
                                scrollSpeed = touchDelta.x * slidingFactor;
                                break;
                            case ScrollType.Vertical:
                                scrollValue = preGrabScrollValue + (currentMousePos.y - origGrabPos.y)*localScrollingSensitivity;
                                scrollSpeed = touchDelta.y *slidingFactor;
                                break;
                        }
                    }


                    // A drag ends here on left mouse button up, not through a pointer-up handler.
                    if (Input.GetMouseButtonUp(0))
                    {
                        Release();
                    }
                }
                else
                {
                    // Free motion: integrate speed, then decay it.
                    scrollValue += scrollSpeed * Time.deltaTime;            // the main force of the scrolling
                    scrollSpeed -= scrollSpeed * scrollDamping * Time.deltaTime;
                }
            }



            //////////////
            // list elements setup
            //////////////

            closestElement = GetClosestElement();

            // List is resting?
            if (moveToClosestElement)      // if moving closest to element, speed and position are key
            {
                // Example with spacing 100: the closest element must be less than 50 from center
                // and also slower than the threshold.
                resting = closestElement != null && (Mathf.Abs(closestElement.rectTransform.anchoredPosition.magnitude) < spacing * 0.5f) && Mathf.Abs(scrollSpeed) < restingThereshold;
            }
            else
            {
                resting = Mathf.Abs(scrollSpeed) < restingThereshold;
            }
        }




        // element movement
        public void AdjustElements(bool useResponse = true)
        {
            listWidth = listElements.Count * spacing;

            for (int i = 0; i < listElements.Count; i++)         // loop thru all active elements
            {
                ListElement targetElement = listElements[i];        // next element

                // if refference is null, then remove this element from list and continue
                if (!targetElement.gameObject)
                {
                    // Entries whose GameObject has been destroyed are dropped from the list.
                    RemoveElement(targetElement);     continue;
                }



                // position //

                Vector2 newPos = targetElement.rectTransform.anchoredPosition;
                // Example: spacing 100, scrollValue -30 and offset 0 put element 2 at 170.
                float refPos = i * spacing + scrollValue +scrollingAnimOffset;

                switch (scrollType)
                {                    
                    case ScrollType.Horizontal:
                        newPos.x = refPos;
                        // ElementEffects gets the cross-axis coordinate by ref and may overwrite
                        // it from the position curve.
                        ElementEffects(ref newPos.y, newPos.x, targetElement);
                        break;
                    case ScrollType.Vertical:
                        newPos.y = refPos;
                        ElementEffects(ref newPos.x, newPos.y, targetElement);
                        break;
                }

                targetElement.rectTransform.anchoredPosition = newPos;       // apply position



                // Example: 5 elements, spacing 100, listWidth 500, border 250. At scrollValue 0
                // the positions are 0..400; 400 moves the last entry to the front and scrollValue
                // becomes -100. The next pass gives -100..300, wraps again to -200, and the list
                // then sits at -200..200 around center.
                float borderPoint = listWidth * 0.5f;

                switch (scrollType)
                {
                    case ScrollType.Horizontal:
                        if (targetElement.rectTransform.anchoredPosition.x > borderPoint)
                            LoopForwards(useResponse);
                        else if (targetElement.rectTransform.anchoredPosition.x < -borderPoint)
                            LoopBackwards(useResponse);
                        break;

                    case ScrollType.Vertical:
                        if (targetElement.rectTransform.anchoredPosition.y > borderPoint)
                            LoopForwards(useResponse);
                        else if (targetElement.rectTransform.anchoredPosition.y < -borderPoint)
                            LoopBackwards(useResponse);
                        break;
                }
            }


            // The snap runs only when free, not animating, and a live closest element exists.
            if (moveToClosestElement && !scrollingAnimation && !grabbed && (closestElement != null) && closestElement.rectTransform)
            {
                var closestElementX = closestElement.rectTransform.anchoredPosition.x;
                if (scrollType == ScrollType.Vertical)
                    closestElementX = closestElement.rectTransform.anchoredPosition.y;
                // Example: spacing 100, element at 30 and power 0.02 give a factor of 70*0.02 =
                // 1.4, so speed drops by 30*1.4 = 42 per second toward center. The pull fades to
                // zero at a full spacing away.
                float closenessFactor = Mathf.Max(0, spacing - Mathf.Abs(closestElementX)) * moveToClosestPower;
                // Moving the same way the element is offset by more than 20% of spacing pushes on
                // toward the next element instead of pulling back.
                if (scrollSpeed > 0 && closestElementX > (spacing * 0.2f))
                {
                    scrollSpeed += moveToNextPower * Time.deltaTime;
                }
                else if (scrollSpeed < 0 && closestElementX < (-spacing * 0.2f))
                {
                    scrollSpeed -= moveToNextPower * Time.deltaTime;
                }
                else
                {
                    // Otherwise extra damping removes moveToClosestDamping of the speed per
                    // second, on top of scrollDamping.
                    scrollSpeed -= scrollSpeed * moveToClosestDamping * Time.deltaTime;
                }
                scrollSpeed -= closestElementX * closenessFactor * Time.deltaTime;
            }
        }

        /// <summary>
        /// newPos is the cross-axis coordinate, and refPos is the coordinate along the scroll axis.
        /// </summary>
        void ElementEffects(ref float newPos, float refPos, ListElement element)
        {
            // Maps -D/2..D/2 onto 0..1. With D = 300, refPos -150 gives 0, 0 gives 0.5 and 150
            // gives 1; positions outside the band give values below 0 or above 1, which go to the
            // curves unchanged.
            float transformationPos = (transformationDistance * 0.5f + refPos) / (transformationDistance);

            if (transforming.usePosition)                       // position
                newPos = transforming.positionCurve.Evaluate(transformationPos) * transforming.positionCurveHeight;
            if (transforming.useRotation)                       // rotation
                element.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, (transforming.rotationCurve.Evaluate(transformationPos) * transforming.rotationCurveHeight)));
            if (transforming.useScaling)                        // scaling
                element.rectTransform.localScale = Vector3.one * transforming.scalingCurve.Evaluate(transformationPos) * transforming.scalingCurveHeight;

            if (coloring.colorElements)                         // coloring
            {
                switch (coloring.coloringType)
                {
                    case ColoringFeatures.ColorType.Image:
                        if (element.image)
                            element.image.color = Color.Lerp(coloring.farColor, coloring.centerColor, coloring.curve.Evaluate(transformationPos));
                    break;

                    case ColoringFeatures.ColorType.CanvasGroup:
                        if (element.canvasGroup)
                            element.canvasGroup.alpha = Mathf.Lerp(coloring.farColor.a, coloring.centerColor.a, coloring.curve.Evaluate(transformationPos));
                        break;
                }
            }
        }

        // If list has moved past point of oder, then move this element around to make this list "infinite"
        void LoopForwards(bool useResponse)
        {
            // Moves the last entry to the front and lowers scrollValue by one spacing, so every
            // other entry keeps its position and the moved one reappears one spacing before the
            // old first.
            ReorderElement(listElements.Count - 1, 0);
            scrollValue -= spacing;
            preGrabScrollValue -= spacing;
            if (useResponse)
                LoopResponse();
        }
        void LoopBackwards(bool useResponse)
        {
            // Moves the first entry to the end and raises scrollValue by one spacing, the mirror
            // of LoopForwards.
            ReorderElement(0, listElements.Count);                  // last index will be 1 higher than list range
            scrollValue += spacing;
            preGrabScrollValue += spacing;
            if (useResponse)
                LoopResponse();
        }

        // vibrations at beginning and end of list (cool)
        public virtual void LoopResponse()
        {
            if (sounds.scroll)
                PlaySound(sounds.scroll);

            if (vibration.onScroll > 0)
                Vibration.Impact(vibration.onScroll - 1, false);
        }
        void PlaySound(AudioClip clip)
        {
            // Plays through the assigned AudioSource when there is one, replacing its clip;
            // otherwise calls Audio.PlayClipAt at this object's position with audioSpatialBlend.
            if (sounds.audioSource)
            {
                sounds.audioSource.clip = clip;
                sounds.audioSource.Play();
            }
            else
                Audio.PlayClipAt(clip, transform.position, 1, audioSpatialBlend, true);
        }

        void ReorderElement(int oldIndex, int newIndex)
        {
            var element = listElements[oldIndex];
            listElements.RemoveAt(oldIndex);
            // Removal shifts later entries down by one. Example: (0, 5) removes index 0 and
            // inserts at 4, the end of the four remaining.
            if (newIndex > oldIndex) {
                newIndex--;
            }
            listElements.Insert(newIndex, element);
        }

        // generating the initial list out of the assigned list elements and assigning list elements as child objects
        public void BuildList()
        {
            listElements.Clear();
            
            // Iterating a Transform yields its direct children in hierarchy order, which becomes
            // both the list order and baseIndex.
            foreach (Transform child in transform)
            {
                if (child == transform)
                    continue;

                RectTransform childTransform = child.GetComponent<RectTransform>();
                // Only children that have a RectTransform become elements.
                if (childTransform)
                    AddElement(child.GetComponent<RectTransform>());
            }
        }

        // clearing the current list
        public void RemoveAllElements()
        {
            // Destroys each element's GameObject that still exists before emptying the list.
            foreach (ListElement ELEMENT in listElements)
            {
                if (ELEMENT.gameObject)
                    Destroy(ELEMENT.gameObject);
            }
            listElements.Clear();                                 // then clear the list
        }

        //############################
        // List Management //
        //############################

        //------------------
        // WARNING: will probably destroy scrolling position if list is already built

        // adding a new element
        public void AddElement(RectTransform newRect)
        {
            // Caches the Image and CanvasGroup for coloring; baseIndex is the list count before
            // adding.
            ListElement LE = new ListElement { rectTransform = newRect, gameObject = newRect.gameObject, image = newRect.GetComponent<Image>(), canvasGroup = newRect.GetComponent<CanvasGroup>(), baseIndex = listElements.Count };
            listElements.Add(LE);
        }

        // removing an element
        public void RemoveElement(GameObject targetRect)
        {
            foreach (ListElement LE in listElements)
            {
                // Only the first matching entry is removed.
                if (LE.gameObject == targetRect)
                {
                    listElements.Remove(LE);
                    break;
                }
            }
        }

        // removing an element
        public void RemoveElement(int targetIndex)
        {
            listElements.RemoveAt(targetIndex);
        }

        // removing an element
        public void RemoveElement(ListElement targetElement)
        {
            listElements.Remove(targetElement);
        }

        // get the element closest to beginning of list
        public ListElement GetClosestElement()
        {
            // Returns the entry whose coordinate on the scroll axis is nearest zero, skipping
            // destroyed ones; returns null for an empty list.
            ListElement closestElement = null;
            float smallestDistance = Mathf.Infinity;
            foreach (ListElement element in listElements)
            {
                if (!element.gameObject || !element.rectTransform)
                    continue;

                float refPos = 0;
                switch (scrollType)
                {
                    case ScrollType.Horizontal:
                        refPos = element.rectTransform.anchoredPosition.x;
                        break;
                    case ScrollType.Vertical:
                        refPos = element.rectTransform.anchoredPosition.y;
                        break;
                }

                var distance = Mathf.Abs(refPos);
                if (distance < smallestDistance)
                {
                    closestElement = element;
                    smallestDistance = distance;
                }
            }
            return closestElement;
        }

        // get a list element based on its position in scroll list
        private ListElement GetElementByBaseIndex(int targetIndex)
        {
            // Returns null when no entry has that baseIndex.
            ListElement targetElement = null;
            foreach (ListElement element in listElements)
            {
                if (element.baseIndex == targetIndex)
                {
                    targetElement = element;
                    break;
                }
            }
            return targetElement;
        }
        public ListElement GetElement(GameObject targetGO)
        {
            ListElement targetElement = null;
            foreach (ListElement element in listElements)
            {
                if (element.gameObject == targetGO)
                {
                    targetElement = element;
                    break;
                }
            }
            return targetElement;
        }

        // jump to element
        public void JumpToElement(int targetIndex)
        {
            JumpToElement(GetElementByBaseIndex(targetIndex));
        }
        public void JumpToElement(ListElement targetElement)
        {
            if (targetElement == null)
                return;

            // Subtracting the element's current coordinate shifts every element equally, so on the
            // next AdjustElements the target sits at 0 plus any animation offset. Example: an
            // element at 230 lowers scrollValue by 230.
            var value = targetElement.rectTransform.anchoredPosition.x;

            if (scrollType == ScrollType.Vertical)
                value = targetElement.rectTransform.anchoredPosition.y;

            scrollValue -= value;
            scrollSpeed = 0;
        }

        public void ScrollToElement(int targetIndex, float spinDuration, float spinDistance = 1000, float delay = 0)
        {
            if (scrollingAnimation)
                return;

            StartCoroutine(ScrollToElementCoroutine(targetIndex, spinDuration, spinDistance, delay));
        }
        IEnumerator ScrollToElementCoroutine(int targetIndex, float spinDuration, float spinDistance, float delay)
        {
            scrollingAnimation = true;
            yield return new WaitForSeconds(0.1f);
            scrollSpeed = 0;

            JumpToElement(targetIndex);
            // The offset moves every element spinDistance along the axis, so the target starts
            // that far from center.
            scrollingAnimOffset = spinDistance;      

            if (delay > 0)
                yield return new WaitForSeconds(delay);

            float t = 0;
            while (t < 1)
            {
                // t advances by 1/spinDuration per second; scrollingAnimCurve maps t to the Lerp
                // fraction, taking the offset from spinDistance to 0.
                t += Time.deltaTime / spinDuration;
                scrollingAnimOffset = Mathf.Lerp(spinDistance, 0, scrollingAnimCurve.Evaluate(t));
                yield return null;
            }
            // Set exactly to 0 because t can overshoot 1 on the last frame.
            scrollingAnimOffset = 0;
            scrollingAnimation = false;
        }

        // spinning the list, input can be measured from accelerometer, touch input, device-panning or etc.
        public void SpinList(float val)
        {
            // Sets the speed directly; the usual damping and snapping then apply.
            scrollSpeed = val;
        }

        // user interactions with the list, input can be measured from: Mouse, AR marker position, Joystick movement, a timer,...
        void Grab(Vector2 grabPos)
        {
            // Zeroing speed stops momentum so the list follows only the pointer while grabbed.
            if (grabbed || !interactable || scrollingAnimation) return;
            origGrabPos = grabPos;
            preGrabScrollValue = scrollValue;
            scrollSpeed = 0;
            grabbed = true;
        }
        void Release()
        {
            if (!grabbed) return;
            grabbed = false;
            touching = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!interactable || scrollingAnimation) return;
            // Uses Input.mousePosition, the same source LateUpdate reads during the drag, rather
            // than the event's position.
            Grab(Input.mousePosition);
        }
    }
