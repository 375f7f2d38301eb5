/*
 * One car in the shop list. setLock stores the lock state and toggles the lock overlay. The car
 * graphic is shown only while this item's 2D trigger overlaps a collider tagged Display. Items
 * outside that display area therefore keep their car hidden.
 */
using UnityEngine;


namespace SelvaTec.Shop.UI
{
    public class ShopCarItem : MonoBehaviour
    {
        public int Index;
        public string CarName;

        public SpriteRenderer sprite;
        public GameObject Rocker;
        public GameObject CarView;

        bool shadowAfterLoad = false;
        bool isShadow = false;

        bool lockAfterLoad = false;
        bool isLock = false;

        bool isFirstLoad = true;

        // Use this for initialization
        void Start()
        {
        }

        public void Init()
        {
        }

        public void setShadow(bool isShow)
        {
            if (isShadow)
            {
                sprite.color = new Color(1,1,1);
            }
            else
            {
                sprite.color = new Color(0, 0, 0);
            }
        }

        /// <summary>
        /// Sets the field and the overlay together, so the two never disagree.
        /// </summary>
        public void setLock(bool isLock)
        {
            this.isLock = isLock;
            Rocker.SetActive(isLock);
        }

        public void SetCarVisible(bool isShow)
        {
            CarView.SetActive(isShow);
        }

        /// <summary>
        /// Following Unity's trigger rules, this fires only if one of the colliders is a trigger
        /// and one of the objects has a Rigidbody2D.
        /// </summary>
        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("Display"))
            {
                SetCarVisible(true);
            }
        }

        /// <summary>
        /// Leaving the Display area hides the car again, so visibility tracks overlap and not past
        /// contact.
        /// </summary>
        void OnTriggerExit2D(Collider2D col)
        {
            if (col.CompareTag("Display"))
            {
                SetCarVisible(false);
            }
        }
    }
}
