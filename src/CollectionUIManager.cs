using UnityEngine;

/// <summary>
/// Collection UI component; Start and Update are empty.
/// </summary>
public class CollectionUIManager : MonoBehaviour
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
