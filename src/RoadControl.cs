/*
 * Spawns two fire effects beside a road's starting line once the player passes a point near the
 * end, and removes them when the game-over screen is enabled.
 */
using UnityEngine;

public class RoadControl : MonoBehaviour
{
    GameObject roadFire;    // 摩托起点处的火焰效果
    bool showRoadFire;
    Vector3 roadFirePos1 = Vector3.zero;
    Vector3 roadFirePos2 = Vector3.zero;

    bool hasDestroied;

    // Use this for initialization
    void Awake()
    {
        roadFire = Resources.Load("Misc/RoadFire") as GameObject;

        Transform tfStartingLine = transform.FindChild("StartingLine");
        // The two points lie 4.5 units to either side of StartingLine and 4 units below it, in its
        // local space.
        roadFirePos1 = tfStartingLine.TransformPoint(-4.5F, -4, 0);
        roadFirePos2 = tfStartingLine.TransformPoint(4.5F, -4, 0);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (showRoadFire == false)
        {
            // 增加一个摩托车的长度进行预判
            if (MotoAI.playerDrivedPosition > MotoAI.startPosition + 15 && MotoAI.playerDrivedPosition > MotoAI.endPosition - 15)
            {
                showRoadFire = true;
                GameObject fireInstance = GameObject.Instantiate(roadFire, roadFirePos1, roadFire.transform.rotation) as GameObject;
                // Parenting to the road means the fires are destroyed along with it when the road
                // is destroyed.
                fireInstance.transform.parent = transform;
                fireInstance = GameObject.Instantiate(roadFire, roadFirePos2, roadFire.transform.rotation) as GameObject; 

                fireInstance.transform.parent = transform;
            }
        }
        else if (!hasDestroied)
        {
            if (GUIGameOver.isEnabled == true)
            {
                // Together with showRoadFire, this flag makes spawning and removal each happen
                // only once per road instance.
                hasDestroied = true;
                GameObject[] objRoadFires = GameObject.FindGameObjectsWithTag("RoadFire");

                foreach (GameObject obj in objRoadFires)
                {
                    GameObject.Destroy(obj);
                }
            }
        }
    }
}
