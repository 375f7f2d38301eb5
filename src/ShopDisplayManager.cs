using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;


/// <summary>
/// Component with no behaviour; it only marks the object it sits on.
/// </summary>
public class ShopDisplayManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
