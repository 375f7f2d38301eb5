/*
 * Reveals a star rating one star at a time and announces when the reveal ends. ShowStar activates
 * the object and starts a coroutine that hides every star and waits one second. It then turns on
 * the first stars at half-second steps before raising OnDisplayCompleteEvent.
 */
using UnityEngine;
using System.Collections;
namespace SelvaTec.Game
{
    public class StarManager : MonoBehaviour
    {
        public GameObject[] stars;
        public delegate void StarManagerDelegate();
        public event StarManagerDelegate OnDisplayCompleteEvent;

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowStar(int star)
        {
            gameObject.SetActive(true);
            StartCoroutine(displayStar(star));
        }

        IEnumerator displayStar(int s)
        {
            Debug.Log("스타보자");
            foreach (GameObject o in stars)
            {
                o.SetActive(false);
            }
            yield return new WaitForSeconds(1);
            // s must not exceed stars.Length; three stars finish after 1 + 3 × 0.5 = 2.5 seconds.
            for (int i = 0; i < s; i++)
            {
                GameObject o = stars[i];
                o.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }

            if (OnDisplayCompleteEvent != null) OnDisplayCompleteEvent();
        }
    }
}
