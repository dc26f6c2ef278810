/*
 * Keeps the stage music in step with how alert the scene's enemies are, and records for the level
 * whether its enemies are all alive or all dead. Start gathers, from Seeker objects in this scene,
 * every behavior tree named Brain along with its warning-level and chasing variables, in three
 * lists that share one index. LateUpdate polls those variables about every 0.4 seconds and
 * switches the music state. CheckAllDead reads each enemy's IsDead flag from its FSM.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class SceneEnemyState : MonoBehaviour {

  
    private const string strBrain = "Brain";
    private const string strFSM = "FSM";

    private const string strIntHealth = "IntHealth";
    private const string strIsDead = "IsDead";
    private const string strIsChasing = "IsChasing";
    private const string strFltWarningLevel = "FltWarningLevel";
    private const string strIsWarned = "IsWarned";

    public List<BehaviorTree> allBehaviorTrees = new List<BehaviorTree>();
    private List<SharedFloat> allWarningLevel = new List<SharedFloat>();
    private List<SharedBool> allChasing = new List<SharedBool>();

    static GameObject targetGiant;
    public bool IsChasing = false;

    private float curTime = 0, lastCheckTime = 0, fightingTime = 0;

    private void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects and objects from other loaded scenes,
        // which is why the scene check follows.
        foreach (Seeker s in Resources.FindObjectsOfTypeAll<Seeker>())
        {
            if(s.gameObject.scene != gameObject.scene)
            {
                continue;
            }
            BehaviorTree[] allBTrees = s.GetComponents<BehaviorTree>();
            foreach (BehaviorTree b in allBTrees)
            {
                if (b.BehaviorName.Equals(strBrain))
                {
                    allBehaviorTrees.Add(b);
                    allWarningLevel.Add(b.GetVariable(strFltWarningLevel) as SharedFloat);
                    allChasing.Add(b.GetVariable(strIsChasing) as SharedBool);
                }

            }

            
        }

    }


    private void OnDisable()
    {
        InteractiveMusic.setStageState(InteractiveMusic.StageState.None);
    }

    private void LateUpdate()
    {
        curTime = Time.timeSinceLevelLoad;
        // Throttles the scan to about 2.5 times per second, timed from level load.
        if(curTime - lastCheckTime > 0.4f)
        {
            checkWarningLevel();
            lastCheckTime = curTime;
        }
    }

    private void checkWarningLevel()
    {
        bool isFighting = false;
        for(int i=0;i< allBehaviorTrees.Count;i++)
        {
            // Trees that are not running do not count toward fighting.
            if(allBehaviorTrees[i].ExecutionStatus != TaskStatus.Running)
            {
                continue;
            }

            // A warning level of exactly 1 counts only while chasing, and any level above 0 counts
            // when not chasing; a chasing enemy below 1 does not count.
            if (allWarningLevel[i].Value == 1 && allChasing[i].Value )
            {
                isFighting = true;
            }else if(allWarningLevel[i].Value > 0 && !allChasing[i].Value)
            {
                isFighting = true;
            }

        }

        // Music returns to Ambient only after more than 3 seconds without fighting; since
        // fightingTime starts at 0, a calm level switches to Ambient once just over 3 seconds have
        // passed.
        if (isFighting)
        {
            InteractiveMusic.setStageState(InteractiveMusic.StageState.Fighting);
            fightingTime = curTime;
        }
        else if(curTime-fightingTime>3)
        {
            InteractiveMusic.setStageState(InteractiveMusic.StageState.Ambient);
        }
    }

    public static void CheckAllDead()
    {
        SceneEnemyState s = FindObjectOfType<SceneEnemyState>();
        if(s==null)
        {
            return;
        }
        // isAllDead turns true once any counted enemy is dead, and isAllLife once any is alive.
        // The level is therefore recorded as alive when none are dead and as dead when none are
        // alive, and with no counted enemies both calls are made.
        bool isAllDead = false;
        bool isAllLife = false;

        for (int i=0;i<s.allBehaviorTrees.Count;i++)
        {
            BehaviorTree b = s.allBehaviorTrees[i];
            GameObject o = b.gameObject;
            // Enemies whose object name contains Sleeper are left out of both counts.
            if(o.name.Contains("Sleeper"))
            {
                Debug.Log("continue的小怪: "+ o.name+"---"+o.GetComponent<ObjectIdentity>().type);
                continue;
            }
            PlayMakerFSM fsm = o.FindFSM(strFSM);
            bool isDead = fsm.Fsm.GetFsmBool(strIsDead).Value;
            if(!isDead)
            {
                isAllLife = true;
                Debug.Log("活着的小怪: " + o.name + "---"+ o.GetComponent<ObjectIdentity>().type);
            }else
            {
                isAllDead = true;
                Debug.Log("死的小怪: " + o.name + "---"+ o.GetComponent<ObjectIdentity>().type);
            }


        }

        if(!isAllDead)
        {
            CollectionData.instance.AddToLevelmonstersDic_Alive(s.gameObject.scene.name);
        }

        if(!isAllLife)
        {
            CollectionData.instance.AddToLevelmonstersDic_Die(s.gameObject.scene.name);
        }

    }

}
