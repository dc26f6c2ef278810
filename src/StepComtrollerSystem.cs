/*
 * Builds rows of step blocks as children of this object and aligns the object's height with the
 * ground beneath it, running in edit mode as well. BirthRowStep places rowCount steps side by side
 * along the object's right axis, each scaled to length, height and width with a unit box collider.
 * LineCount casts a ray straight down against rayCastLayer and works out how many rows of
 * overlapping steps fit between the ground and this object. It then moves the object so the top
 * row sits at that height.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class StepComtrollerSystem : MonoBehaviour {

    //public
    public float length = 1;
    public float width = 0.5f;
    public float height= 0.2f;
    public int rowCount = 2;
    public int lineCount = 2;
    public GameObject step;
    public GameObject step1;
    public GameObject step2;
    public LayerMask rayCastLayer;
    /// <summary>
    /// Vertical overlap between stacked rows: each row above the first adds height minus interval,
    /// which is 0.15 with the default sizes.
    /// </summary>
    public const float interval = 0.05f;
   
    public Transform leftWall;
    public Transform rightWall;
    //private
    private List<GameObject> stepList = new List<GameObject>();
    private RaycastHit hit;
    private int lineNum;
    private Transform box;
    private BoxCollider inclinedBox;

    private void OnEnable()
    {
        // Caches the children named Box and Collider; the Collider search reaches any depth
        // through FindChild.
        box = transform.Find("Box");
        inclinedBox = FindChild(transform, "Collider").GetComponent<BoxCollider>();
    }

    public bool IsOddNumber(int rowCount) 
    {
        // Negative odd counts leave a remainder of -1 and so count as even here.
        int result = rowCount % 2;
        if(result == 1) 
        {
            return true;
        }
        else 
        {
            return false;
        }
    }


    private void OnGUI()
    {
        if (GUILayout.Button("检测"))
        {
            Transform tempInclindBox = FindChild(transform, "Collider");
            Debug.Log(tempInclindBox.gameObject.name);
        }
    }

    public Transform FindChild(Transform parent,string goName)
    {
        // Checks the direct children by name first, then searches each child's subtree in order,
        // returning the first depth-first match or null.
        Transform child = parent.Find(goName);
        if (child != null)
        {
            return child;
        }
        else
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                child = parent.GetChild(i);
                Transform grandson = FindChild(child, goName);
                if (grandson!=null)
                {
                    return grandson;
                }
            }             
        }
        return null;
    }

    public void BirthRowStep(int rowCount)
    {
        GameObject go = null;
        bool isOdd = IsOddNumber(rowCount);
        //判断是否为奇数
        if (isOdd)
        {
            // An odd count puts one step at the centre with halfCount on each side; five rows give
            // the centre plus steps one and two lengths to the right and left.
            int halfCount = (rowCount - 1) / 2;
            // The integer range excludes 10, so 1..9 splits evenly between the three prefabs for
            // the centre step; side steps always use step.
            int randomNum = UnityEngine.Random.Range(1, 10);
            if (randomNum <= 3)
            {
                // Each step gets this object's rotation turned 180 degrees about X and Y.
                go = Instantiate(step, transform.position, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
            }
            else if (randomNum > 3 && randomNum <= 6)
            {
                go = Instantiate(step1, transform.position, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
            }
            else if (randomNum > 6 && randomNum <= 9)
            {
                go = Instantiate(step2, transform.position, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
            }
            //调整台阶尺寸
            go.transform.localScale = new Vector3(length, height, width);
            //为台阶添加平台盒子
            go.AddComponent<BoxCollider>();
            // A unit collider on the scaled object ends up length by height by width, matching the
            // step.
            go.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);

            if (halfCount != 0)
            {
                for (int i = 1; i < halfCount + 1; i++)
                {
                    Vector3 posRight = transform.position+transform.right * length * i;
                    GameObject goRight = Instantiate(step, posRight, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
                    goRight.transform.localScale = new Vector3(length, height, width);
                    goRight.AddComponent<BoxCollider>();
                    goRight.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
                }
                for (int i = 1; i < halfCount + 1; i++)
                {
                    Vector3 posLeft = transform.position-transform.right * length * i;
                    GameObject goLeft = Instantiate(step, posLeft, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
                    goLeft.transform.localScale = new Vector3(length, height , width);
                    goLeft.AddComponent<BoxCollider>();
                    goLeft.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
                }

            }
        }
        //生成偶数台阶
        else
        {
            // With four rows the steps sit 0.5 and 1.5 lengths either side of centre.
            int halfCount = rowCount / 2;
            if (halfCount != 0)
            {
                for (int i = 1; i < halfCount + 1; i++)
                {
                    // Even rows place steps length apart starting at length/2 from center, while
                    // each step is length wide.
                    Vector3 posRight =  transform.position+transform.right * length * (i - 0.5f);
                    GameObject goRight = Instantiate(step, posRight, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
                    goRight.transform.localScale = new Vector3(length, height, width);
                    goRight.AddComponent<BoxCollider>();
                    goRight.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
                }
                for (int i = 1; i < halfCount + 1; i++)
                {
                    Vector3 posLeft = transform.position-transform.right * length * (i - 0.5f) ;
                    GameObject goLeft = Instantiate(step, posLeft, transform.rotation * Quaternion.Euler(180, 180, 0), transform);
                    goLeft.transform.localScale = new Vector3(length, height, width);
                    goLeft.AddComponent<BoxCollider>();
                    goLeft.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
                }

            }

        }
    }
    public float  DistanceFromThisToGround() 
    {
        // HitPoint and this method cast the same downward ray separately; a miss returns 0 here
        // and Vector3.zero there.
        if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity, rayCastLayer)) 
        {
            return hit.distance;
        }
        else 
        {
            return 0;
        }
    }

    public Vector3 HitPoint() 
    {
        if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity, rayCastLayer))
        {
            return hit.point;
        }
        else
        {
            return Vector3.zero;
        }
    }
    public int LineCount()
    {
        Vector3 hitPosition = HitPoint();
        float distance = DistanceFromThisToGround();
        // Inverts the top-row height formula: with height 0.2 and a distance of 0.5, (0.5 − 0.1) /
        // 0.15 + 1 ≈ 3.67 rows.
        float tempCount = (distance - height / 2) / (height - interval) + 1;
        // A fractional part above 0.5 rounds up and anything else truncates; 3.67 gives 4 rows and
        // a top-row offset of 0.1 + 3 × 0.15 = 0.55.
        if (tempCount - (int)tempCount > 0.5f)
        {
            lineNum = (int)tempCount + 1;
            float tempHeight = height / 2 + ( lineNum- 1) * (height - interval);
            Debug.Log(transform.position);
            // Snaps to the height of the top row's center above the ground hit point.
            transform.position = new Vector3(transform.position.x, hitPosition.y + tempHeight, transform.position.z);
            Debug.Log(transform.position);
            return lineNum;
        }
        else
        {
            lineNum = (int)tempCount;
            float tempHeight = height / 2 + (lineNum - 1) * (height - interval);
            transform.position = new Vector3(transform.position.x, hitPosition.y + tempHeight, transform.position.z);
            return lineNum;
        }
    }

    
}
