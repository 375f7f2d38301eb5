/*
 * Snaps a horizontally scrolled panel to fixed page positions. Update does nothing until Init has
 * run; Init reads the viewport width, builds one target position per page from the panel's child
 * count, and turns off the ScrollRect's inertia. OnBeginDrag records where the panel was when a
 * drag started. OnEndDrag picks the page nearest that start, steps it by one if the drag was long,
 * and sets it as the target that Update eases toward each frame. The left and right guide objects
 * are shown or hidden from the page nearest the panel's current position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ItemScroller : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

    public Transform selectedInventoryPanel;

    public GameObject leftGuid;

    public GameObject rightGuid;

    /// <summary>
    /// One local x offset per page, where page i sits at i * -(scrollWidth + paddingAndSpacing).
    /// For example, a width of 300 and spacing of 10 give 0, -310 and -620.
    /// </summary>
    List<Vector3> scrollPositions;
    ScrollRect scrollRect;

    Vector3 lerpTarget;
    bool isLerping;

    float scrollWidth;

    public int paddingAndSpacing = 10;
    /// <summary>
    /// Children per page; with 1, the page count equals the panel's child count.
    /// </summary>
    int columnCount = 1;

    RectTransform childRect;

    /// <summary>
    /// The panel's local position when the current drag began; FindPageIndex measures from it.
    /// </summary>
    Vector3 startDrag;

    /// <summary>
    /// Update ignores everything until Init sets this.
    /// </summary>
    private bool isInit = false;

    void Start()
    {
        
    }

    public void Init()
    {
        // sizeDelta equals the real width only when the anchors do not stretch the RectTransform.
        scrollWidth = (transform as RectTransform).sizeDelta.x;

        scrollRect = gameObject.GetComponent<ScrollRect>();
        // With inertia off, the panel stops where the pointer is released, so the snap lerp in
        // Update is the only motion afterwards.
        scrollRect.inertia = false;
        isLerping = false;
        scrollPositions = new List<Vector3>();
        // This must follow the width read and the list creation, because each page offset is
        // computed from scrollWidth.
        CalculateChildren();
        childRect = transform.GetChild(0).transform as RectTransform;
        (selectedInventoryPanel as RectTransform).position.Set(0, 0, 0);
        setGuid();
        isInit = true;
    }

    /// <summary>
    /// Hides the left guide on the first page and the right guide on the last, so a single page
    /// hides both. With no pages the index is -1, which equals Count - 1, so only the right guide
    /// hides.
    /// </summary>
    void setGuid()
    {
        int currentPage = FindCurrentPageIndex();
        if (currentPage == 0)
        {
            leftGuid.SetActive(false);
        }
        else
        {
            leftGuid.SetActive(true);
        }
        if (currentPage == scrollPositions.Count - 1) {
            rightGuid.SetActive(false);
        }
        else
        {
            rightGuid.SetActive(true);
        }
    }

    void CalculateChildren()
    {

        scrollPositions.Clear();
        if (selectedInventoryPanel.childCount > 0)
        {
            // Rounds up so a partly filled last page still counts; 7 children with columnCount 3
            // give 3 pages.
            int pageCount = Mathf.CeilToInt((float)selectedInventoryPanel.childCount / (float)columnCount);


            for (int i = 0; i < pageCount; i++)
            {

                int ps = paddingAndSpacing;
                if(i == 0)
                {
                    ps = paddingAndSpacing;
                }

                // Offsets are negative so the panel moves left to reveal later pages.
                scrollPositions.Add(new Vector3(i * -(scrollWidth + ps), 0f, 0f));
            }
        }
    }

    void Update()
    {
        if (isInit)
        {
            if (isLerping)
            {
                // The lerp factor of 7 * deltaTime closes a fixed share of the remaining gap each
                // frame, about 12% at 60 fps, so the motion slows as it nears the target.
                selectedInventoryPanel.localPosition = Vector3.Lerp(selectedInventoryPanel.localPosition, lerpTarget, 7f * Time.deltaTime);
                // Easing stops inside 0.1 units, and the panel is left there rather than set
                // exactly on the target.
                if (Vector3.Distance(selectedInventoryPanel.localPosition, lerpTarget) < 0.1f)
                {
                    isLerping = false;
                }
            }
            // Guides refresh every frame after Init, including during a drag handled by the
            // ScrollRect.
            setGuid();
        }
    }

    /// <summary>
    /// Jumps straight to a page with no easing. An index at or past the page count is ignored.
    /// </summary>
    public void ShowPage(int pi)
    {
        if(pi < scrollPositions.Count)
        {
            selectedInventoryPanel.localPosition = scrollPositions[pi];
            setGuid();
        }

    }

    /// <summary>
    /// Returns the page offset nearest the panel's current position. With no pages it returns
    /// Vector3.zero, and on a tie the earlier page wins.
    /// </summary>
    Vector3 FindClosestFrom()
    {

        Vector3 closest = Vector3.zero;
        float distance = Mathf.Infinity;

        foreach (Vector3 p in scrollPositions)
        {
            if (Vector3.Distance(selectedInventoryPanel.localPosition, p) < distance)
            {
                distance = Vector3.Distance(selectedInventoryPanel.localPosition, p);
                closest = p;
            }
        }
        return closest;
    }

    /// <summary>
    /// Returns the index of the page nearest the drag start, or -1 if there are no pages.
    /// </summary>
    int FindPageIndex()
    {

        float distance = Mathf.Infinity;

        int posIndex = -1;

        for(int i = 0 , len = scrollPositions.Count; i < len; i++)
        {
            Vector3 p = scrollPositions[i];
            if (Vector3.Distance(startDrag, p) < distance)
            {
                distance = Vector3.Distance(startDrag, p);
                posIndex = i;
            }
        }
        return posIndex;
    }


    /// <summary>
    /// Returns the index of the page nearest the panel's current position, or -1 with no pages;
    /// setGuid relies on this.
    /// </summary>
    int FindCurrentPageIndex()
    {

        float distance = Mathf.Infinity;

        int posIndex = -1;

        for (int i = 0, len = scrollPositions.Count; i < len; i++)
        {
            Vector3 p = scrollPositions[i];
            if (Vector3.Distance(selectedInventoryPanel.localPosition, p) < distance)
            {
                distance = Vector3.Distance(selectedInventoryPanel.localPosition, p);
                posIndex = i;
            }
        }
        return posIndex;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        startDrag = selectedInventoryPanel.localPosition;
    }

    public void OnDrag(PointerEventData data)
    {
        // A new drag cancels any running snap so the lerp does not pull against the pointer.
        isLerping = false;
        setGuid();
    }

    public void OnEndDrag(PointerEventData data)
    {

        // An empty panel has no page to snap to.
        if (scrollRect.horizontal && scrollPositions.Count > 0)
        {
            // Start minus current, so a positive x means the panel moved left, toward later pages.
            Vector3 distance = startDrag - selectedInventoryPanel.localPosition;
            float mag = distance.magnitude;
            Vector3 dir = distance / mag;

            int pIndex = FindPageIndex();

            // A drag longer than 200 units moves one page from the start page in the drag
            // direction, clamped to the ends; a shorter drag snaps back. From page 1 of 3, a
            // 250-unit drag left gives page 2 and a 150-unit drag stays on page 1.
            if (mag > 200)
            {
                if(dir.x > 0)
                {
                    pIndex += 1;
                    if(pIndex >= scrollPositions.Count)
                    {
                        pIndex = scrollPositions.Count-1;
                    }
                }
                else
                {
                    pIndex -= 1;
                    if (pIndex < 0)
                    {
                        pIndex = 0;
                    }
                }
            }
            // Update eases the panel to this offset.
            lerpTarget = scrollPositions[pIndex];
            isLerping = true;
        }
    }
}
