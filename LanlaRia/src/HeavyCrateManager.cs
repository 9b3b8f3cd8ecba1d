/*
 * Keeps one chain at a time, taken from this object's child or instantiated from ChainPrefab, and
 * moves it by stepping an enumerator by hand in LateUpdate. A new chain first descends to the
 * height of the first stopping position. It then keeps waiting yieldToMove seconds and sliding
 * horizontally to the next stopping position, wrapping back to the first. If the chain object is
 * destroyed, a fresh one is created and the cycle restarts with the descent.
 */
using System.Collections;
using UnityEngine;

public class HeavyCrateManager : MonoBehaviour {

    public GameObject ChainPrefab;
	public Vector2[] StoppingPositions;
    public float yieldToMove = 3;
	
	GameObject Chain;
	IEnumerator Transition;
	int curIndex;
	// Use this for initialization
	void Start ()
    {
        if (transform.childCount > 0)
        {
            // A chain found as a child leaves Transition null, so LateUpdate does not move it
            // until a new chain is created.
            Chain = transform.GetChild(0).GetChild(0).gameObject;
        }
        else
        {
            CreateNewChain();
        }	
	}

    void CreateNewChain()
    {
        Chain = Instantiate(ChainPrefab, transform.position, Quaternion.identity) as GameObject;
        Chain = Chain.transform.GetChild(0).gameObject;
        Transition = MoveDown();
    }

    IEnumerator MoveDown()
    {
        if(Chain && StoppingPositions != null && StoppingPositions.Length > 0)
        {
            float diff = Chain.transform.position.y - StoppingPositions[0].y;
            while (diff > 0 && Chain)
            {
                Chain.transform.position -= Vector3.up * Time.deltaTime * 2;
                diff = Chain.transform.position.y - StoppingPositions[0].y;
                yield return 0;
            }
        }
        yield return 0;
    }

	IEnumerator MoveToNextStoppingPosition()
	{
		if(Chain && StoppingPositions != null && StoppingPositions.Length > 0)
		{
			float t = yieldToMove;
			while (t > 0) {
                t -= Time.deltaTime;
				yield return 0;
			}
			// Pre-increments and wraps: with three positions, curIndex goes 1, 2, 0, 1, so the
			// first slide skips index 0, where the descent ended.
			curIndex = ++curIndex >= StoppingPositions.Length ? 0 : curIndex;

			Vector3 desiredPos = (Vector3)StoppingPositions[curIndex];
			desiredPos.y = Chain.transform.position.y;

            Vector2 dirX = desiredPos - Chain.transform.position;
			float x = dirX.x > 0 ? 1 : -1;
            float diff = dirX.sqrMagnitude;
            // Moves 2 units per second along x only and stops once the squared distance drops to 1
            // or below.
            while (diff > 1 && Chain)
			{
                Chain.transform.position += Vector3.right * x * Time.deltaTime * 2;
                diff = (desiredPos - Chain.transform.position).sqrMagnitude;
                yield return 0;
			}
		}
		yield return 0;
	}

    void LateUpdate()
    {
        if (!Chain)
            CreateNewChain();
        if (Transition != null)
        {
            if (!Transition.MoveNext())
            {
                Transition = null;
                Transition = MoveToNextStoppingPosition();
            }
        }

    }
    void OnDrawGizmos()
    {
        if (StoppingPositions != null && StoppingPositions.Length > 0)
        {
            foreach (var item in StoppingPositions)
            {
                Gizmos.DrawSphere(item,0.5f);
            }
        }
    }
}
