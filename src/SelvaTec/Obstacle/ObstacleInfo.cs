/*
 * Records an obstacle's world pose and rigidbody at construction so that Init can put it back
 * active and at rest. For objects tagged Crap, it also forwards resets and start calls to their
 * CrapManager.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;

  

  public class ObstacleInfo
  {
    GameObject gameObject;
    Rigidbody rigiBody;

    Vector3 position;
    Quaternion rotation;

    // crap 일때만
    CrapManager crapManager;
    
    public ObstacleInfo(GameObject obj)
    {
      gameObject = obj;
      rigiBody = obj.GetComponent<Rigidbody>();
      position = obj.transform.position;
      rotation = obj.transform.rotation;

      if (obj.CompareTag("Crap"))
      {
        crapManager = obj.GetComponent<CrapManager>();
      }
    }

    public void Init()
    {
      gameObject.SetActive(true);
      gameObject.transform.position = position;
      gameObject.transform.rotation = rotation;

      // Objects without a Rigidbody skip this step, and zeroing both velocities clears motion left
      // over from the last run.
      if (rigiBody != null)
      {
        rigiBody.velocity = Vector3.zero;
        rigiBody.angularVelocity = Vector3.zero;
      }

      if (crapManager != null)
      {
        crapManager.Init();
      }
    }

    public void CrapPlay(CrapManager.CRAP_START cs)
    {
      if (crapManager != null)
      {
        crapManager.Play (cs);
      }
    }
  }
}
