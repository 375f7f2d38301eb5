/*
 * A carousel that moves a "Contents" child horizontally from raw mouse input and snaps to one item
 * at a time. Init stores each child's item component and an offset per item: the negated child x,
 * which brings that child to the content origin. When contentDistance is set, Init first lays the
 * children out that far apart. Each Update polls the mouse. A press on a collider tagged
 * ScrollContent starts a drag, moving the pointer shifts the content between the first and last
 * offsets, and release chooses an item, eases toward it and raises OnCarSelectedEvent.
 * OnScrollEvent reports the content position while dragging and easing.
 */
using UnityEngine;
using System;

public class ScrollViewManager : MonoBehaviour {

	public delegate void ScrollViewManagerDelegate(object obj);
	public event ScrollViewManagerDelegate OnCarSelectedEvent;

	public delegate void ScrollPositionDelegate(Vector3 p);
	public event ScrollPositionDelegate OnScrollEvent;

	/// <summary>
	/// -1 means take the spacing from the existing layout; any other value forces even spacing.
	/// </summary>
	public float contentDistance = -1;
    private GameObject contentView;

	private Vector3 startPos;
	private Vector3 downContentPos;
	private Vector3 scrollTarget;

    // 컨텐츠 리스트
    private SelvaTec.Shop.UI.ShopCarItem[] itemList;

    // 컨텐츠 포지션 지정
    Vector3[] itemPos;

	/// <summary>
	/// Set through Scroll; while false, presses, moves and releases are ignored.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// True while Update is easing the content toward scrollTarget.
	/// </summary>
	private bool scroll;

	private float scrollTime;

	private bool isInit;

	// 캐러셀
	private bool isPushed;

	// 초기화
	void Start () {
        Init();
	}

    public void Init()
    {
        // The guard keeps Start and an explicit call from rebuilding the arrays twice.
        if(!isInit) 
        {
            contentView = transform.FindChild("Contents").gameObject;
		    itemList = new SelvaTec.Shop.UI.ShopCarItem[contentView.transform.childCount];

		    itemPos = new Vector3[itemList.Length];

		    float xPos = 0;

		    for(int i =0,len=itemPos.Length;i<len;i++)
		    {

			    GameObject co = contentView.transform.GetChild(i).gameObject;
			    itemList[i] = co.GetComponent<SelvaTec.Shop.UI.ShopCarItem>();
			    if(contentDistance == -1)
			    {
				    // A child at x = 400 gives an offset of -400.
				    itemPos[i] = new Vector3(-co.transform.localPosition.x,co.transform.localPosition.y,co.transform.localPosition.z);
			    }else
			    {
				    // With contentDistance 500, the children are placed at 0, 500 and 1000, and
				    // their offsets are 0, -500 and -1000.
				    co.transform.localPosition = new Vector3(xPos,0,co.transform.localPosition.z);
				    itemPos[i] = new Vector3(-co.transform.localPosition.x,co.transform.localPosition.y,co.transform.localPosition.z);
				    xPos += contentDistance;
			    }
		    }

		    // The spacing is taken as the distance between the first two offsets. With fewer than
		    // two items it stays -1.
		    if(contentDistance == -1 && itemPos.Length >= 2)
		    {
			    Vector3 item1 = itemPos[0];
			    Vector3 item2 = itemPos[1];
			    contentDistance = Vector3.Distance(item1,item2);
            }
            isInit = true;
        }
    }

	public SelvaTec.Shop.UI.ShopCarItem[] ItemList {
		get {
			return itemList;
		}
	}

	public void Scroll(bool isScroll) {
		isEnabled = isScroll;
	}

	// 위치로 이동, 애니메이션 없는 S
	public void ScrollTo(int itemIndex) {
		// -1 means no selection and is ignored.
		if (itemIndex != -1) {
			scrollTarget = new Vector3 (itemPos [itemIndex].x,0,0);
			contentView.transform.localPosition = scrollTarget;
			// Only items within four places of the target stay visible; index 6 shows items 2 to
			// 10 and hides the rest.
			int minIndex = itemIndex-4;
			int maxIndex = itemIndex+4;
			for(int i =0,len=itemList.Length;i<len;i++) {

				SelvaTec.Shop.UI.ShopCarItem co = itemList[i];
				if(i >= minIndex && i <= maxIndex){
					co.SetCarVisible(true);
				} else {
					co.SetCarVisible(false);
				}
			}

		}
	}

	// 위치로 이동, 애니메이션 여
	public void ScrollToWithAni(int itemIndex) {
		if (itemIndex != -1) {
			scrollTarget = new Vector3 (itemPos [itemIndex].x,0,0);
			scroll = true;
		}
	}

	void Update () {
		mouseEvent ();
		if (scroll) {
			// The fixed factor of 0.1 per frame makes the easing speed depend on frame rate.
			// Easing ends within 0.01 units.
			Vector3 pos = Vector3.Lerp (contentView.transform.localPosition, scrollTarget, 0.1f);
			contentView.transform.localPosition = pos;
			float dis = Vector3.Distance (pos, scrollTarget);
			if (dis < 0.01f) {
				scroll = false;
			} else {
				// The position is reported only while still moving, so the frame that ends the
				// scroll raises no event.
				if(OnScrollEvent != null) {
					OnScrollEvent(pos);
				}
			}
		}
	}

	// 컨텐츠의 실제좌표 값
	public Vector3 ScrollPosition {
		get {
			return contentView.transform.localPosition;
		}
	}

	// 입력 제어
	private void mouseEvent(){

		if (Input.GetMouseButtonDown (0)) {
			inputSet (Input.mousePosition);
		} else if (Input.GetMouseButtonUp (0)) {
			inputRelease (Input.mousePosition);
		}

		// 눌렀을시 이동
		if (startPos != Vector3.zero) {
			inputMove (Input.mousePosition);
		}
	}

	// 터치이벤트
	private void touchEvent() {
	}

	// touch & mouse의 초기 위치 값 지정
	private void inputSet(Vector3 p) {
		// isPushed keeps a second press from resetting an ongoing drag.
		if (isEnabled && !isPushed) {
			RaycastHit hit;
			// Hit testing uses Camera.main and 3D physics colliders. A hit on any other tag starts
			// nothing.
			Ray ray = Camera.main.ScreenPointToRay (p);
			// 터치한 아이템만 위치 지정
			if (Physics.Raycast (ray, out hit)) {
				if(hit.collider.gameObject.CompareTag ("ScrollContent")) {
					scrollTime = Time.time;
					startPos = Input.mousePosition;
					downContentPos = contentView.transform.localPosition;
					isPushed = true;
				}
			}
		}
	}

	// 이동
	private void inputMove(Vector3 p) {
		if (isEnabled && isPushed) {

			Vector3 st = Camera.main.ScreenToWorldPoint (startPos);
			Vector3 now = Camera.main.ScreenToWorldPoint (p);

			Vector3 distance = st - now;
			float mag = distance.magnitude;
			Vector3 nor = distance / mag;

			// The content follows the pointer's world-space x movement from where the content was
			// at press. For example, content at -500 with the pointer moved 30 units right gives
			// -470.
			float x = downContentPos.x + -nor.x * mag;

			//컨텐츠의 화면터치 범위를 제한
			if (x <= 0 && x >= itemPos[itemPos.Length-1].x && mag > 0) {
				contentView.transform.localPosition = new Vector3 (x,0,0);

				if(OnScrollEvent != null) {
					OnScrollEvent(contentView.transform.localPosition);
				}
			}

			// Inertia is the pointer's screen distance since the last sample divided by the time
			// elapsed, scaled by 0.005. It is made negative when the pointer moved left.
			moveDistance = Vector3.Distance (p,lastMovePoint);
			inertialVelocity = (moveDistance / (Time.time - lastMoveTime)) * 0.005f;
			lastMoveTime = Time.time;

			Vector3 d = p - lastMovePoint;
			float m = d.magnitude;
			Vector3 n = d / m;
			if(n.x < 0) {
				inertialVelocity = -inertialVelocity;
			}
			lastMovePoint = p;
		}
	}

	// 이동 종료
	private void inputRelease(Vector3 p) {
		if(isEnabled) {
			if (isPushed) {
				int maxIndex = itemPos.Length-1;
				scrollTime = Time.time - scrollTime;
                // If the pointer has not moved for more than 0.2 s before release, no inertia is
                // applied.
                if (Time.time -lastMoveTime > 0.2f)
                {
                    inertialVelocity = 0;
                }
				float currentX = contentView.transform.localPosition.x;
				if(inertialVelocity != 0) {
					// Inertia shifts the release x to a projected landing point before an item is
					// chosen.
					currentX += inertialVelocity;
				}

				int selectedIndex = -1;

				// 최대 초과 체크
				if (currentX > 1) {
					selectedIndex = 0;
					scrollTarget = new Vector3 (0,0,0);
					scroll= true;
				} else if (currentX < itemPos[maxIndex].x){
					selectedIndex = maxIndex;
					scrollTarget = new Vector3 (itemPos[maxIndex].x ,0,0);
					scroll = true;
				} else {
					Vector3 st = Camera.main.ScreenToWorldPoint (startPos);
					Vector3 now = Camera.main.ScreenToWorldPoint(p);
					
					Vector3 distance = st - now;
					float mag = distance.magnitude;
					Vector3 nor = distance / mag;
					int nextIndex  =  FindCurrentItemIndex(currentX);
					selectedIndex = nextIndex;

					scrollTarget = new Vector3 (itemPos[nextIndex].x,0,0);
					scroll = true;
				}
				// Clearing the press marker stops mouseEvent from calling inputMove.
				startPos = Vector3.zero;
				if (selectedIndex != -1) {
					SelvaTec.Shop.UI.ShopCarItem item = itemList [selectedIndex];
					// The item gets its index before listeners receive it.
					item.Index = selectedIndex;
					// ### call
					if(OnCarSelectedEvent != null) {
						OnCarSelectedEvent(item);
					}
				}
			}
			isPushed = false;
		}
	}

	// 가장 가까운 아이템 Index 찾기
	private int FindCurrentItemIndex(float x) {

		int resultIndex = 0;
		float distance = Mathf.Infinity;

		Vector3 p = new Vector3(x,contentView.transform.localPosition.y,contentView.transform.localPosition.z);
		for(int i = 0, len = itemPos.Length; i < len; i++) {
			Vector3 tp = itemPos[i];
			if(Vector3.Distance (p, tp) < distance) {
				distance = Vector3.Distance (p, tp);
				resultIndex = i;
			}
		}
		return resultIndex;
	}

	/// <summary>
	/// Returns 1 at the item's offset, 0 one spacing away and negative beyond that. With a spacing
	/// of 500, a point 125 away gives 0.75.
	/// </summary>
	public float NearPositionByPer(int idx, Vector3 p) {
		float d = Vector3.Distance(itemPos[idx],p);
		float per = 1- (d / contentDistance);
		//해당 포지션과 떨어진 비율
		return per;
	}

	/// <summary>
	/// Samples for the inertia estimate, updated on each inputMove.
	/// </summary>
	private float lastMoveTime;
	private Vector3 lastMovePoint;
	private float moveDistance;
	private float inertialVelocity;
}
