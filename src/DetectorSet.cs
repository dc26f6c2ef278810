/*
 * Owns the DetectorPhysics components under its GameObject and their groups. A dictionary keyed by
 * Animator.StringToHash of each detector's name serves getDetector. It is filled on enable and by
 * addDetector, and changed through remapDetector. Groups are identified by guid, and a detector's
 * groupIds decide which group queries return it and whether it is visible. detectAll casts only
 * visible detectors, with hit info.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class DetectorSet : MonoBehaviour
{
    public static string defaultGroupName = "Default";

    public bool childSelected { get { return _childSelected; } set { _childSelected = value; } }
    private bool _childSelected;

    public List<DetectorGroup> groups = new List<DetectorGroup>(1);
    public bool autoDetectInEditor = true;

    private Dictionary<int, DetectorPhysics> dict = new Dictionary<int, DetectorPhysics>();

    /// <summary>
    /// Each read searches the hierarchy again, including this object, but only active objects.
    /// </summary>
    private DetectorPhysics[] detectors { get { return GetComponentsInChildren<DetectorPhysics>(); } }

    /// <summary>
    /// A new set starts with one Default group at index 0, which addDetector assigns to new
    /// detectors.
    /// </summary>
    private DetectorSet()
    {
        //add default group
        DetectorGroup defaultGroup = new DetectorGroup();
        defaultGroup.name = defaultGroupName;
        groups.Add(defaultGroup);
    }

    #region implement ScriptTable
    private void OnEnable()
    {
        // The dictionary is not serialized, so it is rebuilt here from the current children.
        foreach (DetectorPhysics detector in this.detectors)
        {
            mapDetector(detector);
        }

        setGroupVisible();
    }
	#endregion

    #region detector interface
    public DetectorPhysics addDetector(DetectorPhysicsType type = DetectorPhysicsType.Ray)
    {
        List<string> names = new List<string>();
        foreach (DetectorPhysics detector in this.detectors)
        {
            names.Add(detector.name);
        }

        string name = "DetectorPhysics";
        // Takes the lowest free suffix; with DetectorPhysics1 and DetectorPhysics3 present it
        // tries 1, then creates DetectorPhysics2. n names leave at least one free among n+1
        // candidates.
        for (int i = 1; i <= names.Count + 1; i++)
        {
            if (names.Contains(name + i))
            {
                continue;
            }

            //build gameobject
            GameObject obj = new GameObject(name + i);
            obj.transform.parent = this.transform;
            // The new child sits at the parent's origin with no rotation and unit scale.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            //add component
            DetectorPhysics detector = obj.AddComponent<DetectorPhysics>();
            detector.type = type;
            detector.detectorSet = this;
            detector.groupIds.Add(groups[0].guid);
            this.mapDetector(detector);

            return detector;
        }

        return null;
    }

    public DetectorPhysics getDetector(int hash)
    {
        if (this.dict.ContainsKey(hash))
        {
            return this.dict[hash];
        }

        return null;
    }

    public static int StringToHash(string str)
    {
        return Animator.StringToHash(str);
    }
    #endregion

    #region association interface between detector object and name
    public void mapDetector(DetectorPhysics detector)
    {
        // The indexer overwrites, so with two detectors of the same name the last one mapped wins.
        this.dict[StringToHash(detector.name)] = detector;
    }

    public void remapDetector(string oldName, DetectorPhysics detector)
    {
        // Removing a missing key does nothing; a null detector only unmaps.
        this.dict.Remove(StringToHash(oldName));

        if (detector != null)
        {
            this.mapDetector(detector);
        }
    } 
    #endregion

    #region group interface
    public DetectorGroup addGroup()
    {
        DetectorGroup group = new DetectorGroup();
        this.groups.Add(group);

        return group;
    }

    public List<DetectorPhysics> getDetectorsByGroupName(string groupName, bool exclusive = false)
    {
        // Takes the first group with that name; if none matches, the result is an empty list.
        DetectorGroup group = this.groups.Find(x => x.name == groupName);

        return this.getDetectorsByGroup(group, exclusive);
    }

    public List<DetectorPhysics> getDetectorsByGroup(DetectorGroup group, bool exclusive = false)
    {
        List<DetectorPhysics> result = new List<DetectorPhysics>();
        if (group == null)
        {
            return result;
        }

        foreach (DetectorPhysics detector in this.detectors)
        {
            if (detector.groupIds.Contains(group.guid))
            {
                // exclusive drops detectors that also belong to another group.
                if (exclusive && detector.groupIds.Count > 1)
                {
                    continue;
                }

                result.Add(detector);
            }
        }

        return result;
    }

    public void setGroupVisible(DetectorPhysics targetDetector = null)
    {
        foreach (DetectorPhysics detector in this.detectors)
        {
            if (targetDetector != null && detector != targetDetector)
            {
                continue;
            }

            // A detector with no groups stays visible; otherwise it is visible if any of its
            // groups is, and guids matching no group leave it hidden.
            if (detector.groupIds.Count == 0)
            {
                detector.visible = true;
            }
            else
            {
                detector.visible = false;
                foreach (DetectorGroup group in groups)
                {
                    if (detector.groupIds.Contains(group.guid))
                    {
                        if (group.visible)
                        {
                            detector.visible = true;
                            break;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region detect
    public void detectAll()
    {
        foreach (DetectorPhysics detector in this.detectors)
        {
            if (detector.visible)
            {
                // Hit info is requested so the gizmos can draw the hit shape.
                detector.detect(true);
            }
        }
    }
    #endregion

}
