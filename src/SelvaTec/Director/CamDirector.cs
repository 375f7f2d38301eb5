/*
 * Drives a stage-intro camera. It zooms out to size 15 while panning through an optional list of
 * anchor points in order, then pans to a final position and zooms back to 9.6. The caller calls
 * Init once and then CamPlay every frame until it returns true. Events report when the anchor tour
 * begins, when the final move is chosen and when it finishes.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Director{
	public class CamDirector{

		public delegate void CamDirectorDelegate();

		public event CamDirectorDelegate OnLastMoveEvent;
		public event CamDirectorDelegate OnLastMoveCompleteEvent;
		public event CamDirectorDelegate OnHasAnchorEvent;

		private int anchorIndex;
		private GameObject start;
		private GameObject target;
		private Camera cam;
		private float[][] anchorPosition;
		private Vector3 targetPos;
		private bool isLast;
		private bool anchorStart;
		private bool hasAnchor;
		private bool camZoomOut;
		/// <summary>
		/// Each entry of anchorList is read as {x, y}. A null list skips the tour.
		/// </summary>
		public CamDirector(GameObject startObj, GameObject targetObj, Camera camObj, float[][] anchorList){
			start = startObj;
			target = targetObj;
			cam = camObj;
			anchorPosition = anchorList;
		}

		public void Init(){
			anchorIndex = 0;
			isLast = false;
			if (anchorPosition != null) {
				Debug.Log ("앵커가 있음.");
				anchorStart = true;
				hasAnchor = true;
				// Needs at least one anchor with two values; the camera's z is kept.
				targetPos = new Vector3 (anchorPosition [0][0], anchorPosition [0][1], cam.transform.localPosition.z);
			} else {
				setLastMove ();
			}
		}

		public bool HasAnchor{
			get{
				return hasAnchor;
			}
		}

		/// <summary>
		/// Cancel sets camZoomOut, so no further zoom-out happens and the final phase zooms back to
		/// 9.6, then jumps straight to the final move.
		/// </summary>
		public void Cancel(){
			camZoomOut = true;
			setLastMove ();
		}

		public bool CamPlay(){
			bool rezult = false;

			if (!isLast) {
			
				if (!camZoomOut) {
					// Easing moves by 5·deltaTime of the gap each frame. For example, at size 9.6
					// and deltaTime 0.016 the size becomes 9.6 + 5.4·0.08 = 10.032. It snaps to 15
					// once it passes 14.5, because the lerp never reaches its end.
					float camDistance = Mathf.Lerp (cam.orthographicSize, 15f, 5f * Time.deltaTime);
					cam.orthographicSize = camDistance;
					if (camDistance >= 14.5f) {
						cam.orthographicSize = 15f;
						camZoomOut = true;
					}
				}

				if (anchorStart) {
					if (OnHasAnchorEvent != null) {
						OnHasAnchorEvent.Invoke ();
					}
					anchorStart = false;
				}
			} else {
			
				if (camZoomOut) {

					float camDistance = Mathf.Lerp (cam.orthographicSize, 9.6f, 5f * Time.deltaTime);
					cam.orthographicSize = camDistance;
					if (camDistance <= 9.5f) {
						cam.orthographicSize = 9.6f;
						camZoomOut = false;
					}
				}
			}

			Vector3 pos = Vector3.Lerp (cam.transform.position, targetPos, 5f * Time.deltaTime);
			cam.transform.position = new Vector3 (pos.x, pos.y, cam.transform.position.z);

			// Within 0.1 of the target, the camera either finishes or moves on to the next anchor.
			// After the last anchor it calls setLastMove.
			if (Vector3.Distance (pos, targetPos) < 0.1f) {
				if (isLast) {

					// hasAnchor is cleared next, so the completion event fires on one frame only
					// and only when there was an anchor tour. CamPlay keeps returning true on
					// later calls.
					if (hasAnchor && OnLastMoveCompleteEvent != null) {
						OnLastMoveCompleteEvent.Invoke ();
					}

					rezult = true;
					hasAnchor = false;
				} else {

					if (anchorPosition == null) {
						setLastMove ();
					} else {
						anchorIndex++;
						if (anchorIndex >= anchorPosition.Length) {
							setLastMove ();
						} else {
							targetPos = new Vector3 (anchorPosition [anchorIndex][0], anchorPosition [anchorIndex][1], cam.transform.localPosition.z);
						}
					}
				}
			}

			return rezult;
		}

		private void setLastMove(){
			float posX = start.transform.localPosition.x;

			// x comes from the target object on DISTANCE stages and from the start object
			// otherwise; y always comes from the start object.
			if (CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE) {
				posX = target.transform.localPosition.x;
			}

			targetPos = new Vector3 (posX, start.transform.localPosition.y, cam.transform.localPosition.z);

			isLast = true;

			if (OnLastMoveEvent != null) {
				OnLastMoveEvent.Invoke ();
			}
		}
	}
}
