using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SelvaTec.Component
{
    /// <summary>
    /// The start countdown: Count shows n, n-1 ... 1 a second apart, raising OnCountDownEvent on
    /// each number and OnCompleteEvent when it runs out; SingleCount only shows one number.
    /// </summary>
    public class CounterManager : MonoBehaviour
    {
        public delegate void CounterManagerDelegate();
        public event CounterManagerDelegate OnCountDownEvent;
        public event CounterManagerDelegate OnCompleteEvent;

        public Text CountText;

        public void Count(int c)
        {
            gameObject.SetActive(true);
            StartCoroutine(countProc(c));
        }

        private IEnumerator countProc(int c)
        {
            for (int i = c; i > 0; i--)
            {
                CountText.text = i.ToString();
                if (OnCountDownEvent != null)
                    OnCountDownEvent();
                yield return new WaitForSeconds(1f);
            }

            Hide();
            if (OnCompleteEvent != null)
                OnCompleteEvent();
        }

        public void SingleCount(int c)
        {
            gameObject.SetActive(true);
            CountText.text = c.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
